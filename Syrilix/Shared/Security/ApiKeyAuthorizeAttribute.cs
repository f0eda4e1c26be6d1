/*
 * Marker attribute with no members, applicable to classes and methods.
 */
using System;

namespace Syrilix.Shared.Security
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class ApiKeyAuthorizeAttribute : Attribute
    {
    }
}

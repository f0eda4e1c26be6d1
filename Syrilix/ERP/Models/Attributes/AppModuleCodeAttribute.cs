using System;

namespace Syrilix.ERP.Models.Attributes;

/// <summary>
/// Annotates enum members to assign an explicit database code for SQL seed script generation.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
public sealed class AppModuleCodeAttribute : Attribute
{
    /// <summary>
    /// Gets the explicit database code to bind.
    /// </summary>
    public string Code { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AppModuleCodeAttribute"/> class.
    /// </summary>
    public AppModuleCodeAttribute(string code)
    {
        // The code is stored as given. The attribute allows one use per field, but duplicate codes
        // across members are not checked here.
        Code = code;
    }
}

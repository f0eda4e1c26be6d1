namespace Syrilix.Authorization.Contracts;

/// <summary>
/// Indica al motor de Scaffolding que las entidades decoradas con este atributo
/// pertenecen logísticamente a la base de datos "Admin" dentro del ApplicationDbContext,
/// por lo cual deben ser interceptadas en el exportador de datos.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
public sealed class AdminEntityAttribute : Attribute;

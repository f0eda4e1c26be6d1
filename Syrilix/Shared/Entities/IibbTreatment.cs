namespace Syrilix.Shared.Entities
{
    /// <summary>
    /// Defines the Ingresos Brutos (IIBB) tax treatment applied to a product.
    /// </summary>
    public enum IibbTreatment
    {
        /// <summary>Product subject to IIBB — standard rate applies.</summary>
        Taxable = 0,
        
        /// <summary>Product exempt from IIBB by specific provincial regulation.</summary>
        Exempt = 1,
        
        /// <summary>Not subject to IIBB under the applicable provincial tax code.</summary>
        NotSubject = 2
    }
}

using System;
using System.Collections.Generic;
using Syrilix.Shared.Entities;
using Syrilix.Shared.Models;
namespace Syrilix.ERP.Models.Admin.Product;
/// <summary>Respuesta con los datos completos de un artículo para mostrar en formularios de edición.</summary>
public class GetProductResponse
{
    /// <summary>Identificador único del artículo especificado.</summary>
    public Guid ProductId { get; set; } = Guid.Empty;
    /// <summary>Nombre descriptivo del artículo.</summary>
    public string Name { get; set; } = string.Empty;
    /// <summary>Código corto o identificador legible por humanos que referencia al artículo.</summary>
    public int ProductCode { get; set; }
    /// <summary>Identificador de la categoría superior padre (Área) de clasificación contable a la que pertenece el artículo.</summary>
    public Guid? CategoryId { get; set; } = default;
    /// <summary>Descripción comercial o nombre de la categoría padre a la que pertenece el artículo.</summary>
    public string? CategoryName { get; set; } = default;
    /// <summary>Margen de ganancia por defecto configurado en la categoría padre o jerarquía asociada.</summary>
    public decimal? CategoryDefaultProfitMargin { get; set; } = default;
    /// <summary>Etiquetas o tags configurados para clasificar visualmente el artículo en el portal e-commerce.</summary>
    public string? Tags { get; set; } = default;
    /// <summary>Identificador de la marca comercial a la que pertenece el artículo.</summary>
    public Guid? MarkId { get; set; } = default;
    /// <summary>Descripción comercial o nombre de la marca a la que pertenece el artículo.</summary>
    public string? MarkName { get; set; } = default;
    /// <summary>Margen de utilidad porcentual por defecto configurado en la marca del producto a modo de fallback.</summary>
    public decimal? MarkDefaultProfitMargin { get; set; } = default;
    /// <summary>Identificador de la unidad de medida comercial a la que pertenece el artículo.</summary>
    public Guid UnitId { get; set; } = Guid.Empty;
    /// <summary>Abreviatura o código corto de la unidad de medida comercial asociada al artículo.</summary>
    public string? UnitAbbreviation { get; set; } = default;
    /// <summary>Nombre descriptivo o completo de la unidad de medida comercial asociada al artículo.</summary>
    public string? UnitName { get; set; } = default;
    /// <summary>Código del tipo de artículo (P=Producto, S=Servicio, A=Activo) para aplicar lógica de negocio.</summary>
    public string? ProductTypeCode { get; set; } = default;
    /// <summary>Precio de venta al público calculado para este artículo.</summary>
    public decimal Price { get; set; } = 0;
    /// <summary>Identificador de la lista de precios vinculada comercialmente a este artículo.</summary>
    public Guid ListId { get; set; } = Guid.Empty;
    /// <summary>Porcentaje de margen de ganancia del producto respecto del costo.</summary>
    public decimal? MargenGanancia { get; set; } = default;
    /// <summary>Indica explícitamente el tratamiento fiscal de IIBB para este producto.</summary>
    public IibbTreatment IibbTreatment { get; set; }
    /// <summary>Porcentaje de impuesto al valor agregado aplicable a la venta de este artículo.</summary>
    public decimal Iva { get; set; } = 0;
    /// <summary>Identificador del monotributo que define la alícuota de IVA a aplicar en operaciones comerciales de este artículo.</summary>
    public int IvaId { get; set; } = 0;
    /// <summary>Indica si el artículo se encuentra habilitado para venta en terminales y e-commerce. Default false (nuevo).</summary>
    public bool Active { get; set; } = false;
    /// <summary>Indica si la venta del artículo controla el stock disponible.</summary>
    public bool CheckStock { get; set; }
    /// <summary>Indica si el producto tiene una campaña promocional activa vigente hoy (Precargado de BD).</summary>
    public bool Promotion { get; set; } = false;
    /// <summary> Enum para identificar el tipo de promocion en producto </summary>
    /// <remarks>
    /// Tipo de promoción vigente en este artículo (Descuento porcentual, 2x1, NxM o Precio Fijo).
    /// </remarks>
    public PromotionType? PromotionType { get; set; }
    /// <summary>Porcentaje de descuento asociado a la promoción vigente.</summary>
    public decimal? PromotionDiscountPercent { get; set; }
    /// <summary>Cantidad requerida para lleva en promociones tipo NxM (ejemplo: comprando 3, llevas 4).</summary>
    public int? PromotionBuyQuantity { get; set; }
    /// <summary>Cantidad a cobrar en promociones tipo NxM (ejemplo: comprando 3, llevas 4).</summary>
    public int? PromotionPayQuantity { get; set; }
    /// <summary>Nombre de la campaña y/o cupón vigente que se aplicará de forma automática en caja e-commerce.</summary>
    public string? PromotionName { get; set; }
    /// <summary>Habilita o no la posibilidad de sobreescribir el precio de venta desde las pantallas de Admin.</summary>
    public bool AllowEditPrice { get; set; } = false;
    /// <summary>Costo de compra o valor de reposición asociado al artículo.</summary>
    public decimal CostPrice { get; set; } = 0;
    /// <summary>Indica si el artículo exige obligatoriamente el registro de lote y/o vencimiento al ingreso de stock.</summary>
    public bool RequiresBatch { get; set; } = false;
    /// <summary>Indica si el artículo se controla unitariamente mediante números de serie o IMEI al ingresar.</summary>
    public bool RequiresSerial { get; set; } = false;
    /// <summary>Días de vida útil esperada por defecto para productos perecederos al ingreso por compra.</summary>
    public int? ShelfLifeDays { get; set; }
    /// <summary>Talla del artículo textil al ingresar control de variantes.</summary>
    public string? Size { get; set; }
    /// <summary>Color del artículo textil al ingresar control de variantes.</summary>
    public string? Color { get; set; }
    /// <summary>Identificador del producto maestro y padre del cual derivan las variantes textiles (si corresponde).</summary>
    public Guid? ParentProductId { get; set; }
    /// <summary>Precio de venta final exclusivo de exhibición en catálogo web.</summary>
    public decimal? WebPrice { get; set; }
    /// <summary>Descripción comercial extensa exclusiva para la ficha de producto en la web pública.</summary>
    public string? WebDescription { get; set; }
    /// <summary>Indica si el producto pertenece al catálogo destacado (Featured).</summary>
    public bool IsFeatured { get; set; }
    /// <summary>Indica si el producto pertenece al catálogo flash-sale.</summary>
    public bool IsFlashSale { get; set; }
    /// <summary>Fecha un tiempo del cierre del flash-sale si corresponde.</summary>
    public DateTime? FlashSaleEndAt { get; set; }
    /// <summary>Peso logístico (g).</summary>
    public decimal? WeightGrams { get; set; }
    /// <summary>Alto logístico (cm).</summary>
    public decimal? HeightCm { get; set; }
    /// <summary>Ancho logístico (cm).</summary>
    public decimal? WidthCm { get; set; }
    /// <summary>Largo logístico (cm).</summary>
    public decimal? LengthCm { get; set; }
    /// <summary>Alias SEO amigable para el link de producto.</summary>
    public string? Slug { get; set; }
    /// <summary>Etiquetas string separadas por comas de badges nutricionales permitidos.</summary>
    public string? NutritionalWarnings { get; set; }
    /// <summary>Lista de identificadores de subcategorías o clasificaciones de segundo nivel asociadas al artículo.</summary>
    public List<Guid> SubCategories { get; set; } = new();
    /// <summary>Lista de ID + Nombres de subcategorías para poblar los tags visuales en pantalla.</summary>
    public List<LookupItemDTO> SubCategoryItems { get; set; } = new();
    /// <summary>Código de barras único comercial o interno del artículo para lectura de caja.</summary>
    public string Barcode { get; set; } = string.Empty;
    /// <summary>Lista de identificadores de proveedores homologados para el abastecimiento de este artículo.</summary>
    public List<Guid> Providers { get; set; } = new();
    /// <summary>Lista de ID + Nombres de proveedores para poblar los tags visuales en pantalla.</summary>
    public List<LookupItemDTO> ProviderItems { get; set; } = new();
    /// <summary>Adjunta el detalle de cada depósito a gestionar con su nivel crítico mínimo.</summary>
    public List<WarehouseStockDto> StockSettings { get; set; } = new();
    /// <summary>Listado de variantes del artículo.</summary>
    public List<GetProductResponse> Variants { get; set; } = new();
    /// <summary>Canal de venta del artículo.</summary>
    public string SalesChannel { get; set; } = "Both";
}
/// <summary>DTO que representa la relación de un artículo padre con sus componentes hijos para combos y packs.</summary>
public class ProductComponentDto
{
    /// <summary>Identificador único del registro de composición.</summary>
    public Guid ProductComponentId { get; set; } = Guid.Empty;
    /// <summary>Identificador 'GUID' del padre.</summary>
    public Guid ParentProductId { get; set; } = Guid.Empty;
    /// <summary>Identificador 'GUID' del hijo.</summary>
    public Guid ComponentProductId { get; set; } = Guid.Empty;
    /// <summary>Nombre descriptivo del artículo hijo o componente.</summary>
    public string? ChildProductName { get; set; } = default;
    /// <summary>Código SKU o entero corto asociado al artículo hijo.</summary>
    public string? ChildProductCode { get; set; } = default;
    /// <summary>Cantidad o unidades de este componente dentro del pack armado.</summary>
    public decimal Quantity { get; set; } = 0;
}
/// <summary>Respuesta de subida exitosa de imagen para un producto.</summary>
public class ProductImageUploadResponse
{
    /// <summary>Identificador físico del archivo en disco (entidad FileStorage).</summary>
    public Guid FileStorageId { get; set; } = Guid.Empty;
    /// <summary>Identificador de la relación FileStorageEntity en BD.</summary>
    public Guid ProductImageId { get; set; } = Guid.Empty;
}
/// <summary>Request para vincular físicamente una imagen temporal a un producto confirmado en BD.</summary>
public class UpdateImageProductIdRequest
{
    /// <summary>Identificador del producto confirmado y padre de la imagen.</summary>
    public Guid ProductId { get; set; } = Guid.Empty;
}
/// <summary>
/// <para>
/// <strong>Intención:</strong> Contrato de transferencia ligera para exponer los tipos de artículos.
/// </para>
/// <para>
/// <strong>Descripción:</strong> Esta clase DTO centraliza los atributos públicos requeridos para que el Frontend consuma
/// estáticamente la lista de tipos de artículo habilitados (P/S/A).
/// </para>
/// </summary>
public class ProductTypeDto
{
    /// <summary>Código único del tipo de artículo.</summary>
    public string? Code { get; set; } = default;
    /// <summary>Descripción visible.</summary>
    public string Description { get; set; } = string.Empty;
}

/*
 * Maps release version strings to arrays of user-facing change notes, written in Spanish, and
 * chooses which array a given client application should show. A core table holds notes keyed by
 * version. A second table holds per-application notes keyed first by scope name and then by
 * version. A set lists core versions that the "ERP" scope must not display. GetNotes drops build
 * metadata after '+', then tries in turn the two earliest base versions, the scoped table, the
 * core table (for ERP or for no scope), and finally generic text from GetDefaultNotes. All state
 * is static, is built once during type initialization and is never changed by the methods shown.
 */
namespace Syrilix.Shared.Utils.ReleaseNotes;

/// <summary>
/// Registro centralizado de las notas de versión (Changelog) del sistema omnicanal.
/// </summary>
public static class ReleaseNotesRegistry
{
    #region Registro Global de Notas de Versión (Fallback Core)
    /// <summary>
    /// Core notes keyed by the exact version string, using the default ordinal, case-sensitive
    /// comparer. GetNotes hands these arrays to callers as-is, not copied, so a caller that writes
    /// into one changes what later lookups return. Some keys are out of numeric order (1010.6
    /// before 1010.5, 1024.2 before 1022.4), which does not matter because the table is only read
    /// by key, never enumerated. With indexer-style initializers a repeated key silently overwrites
    /// the earlier array without throwing. This field must stay declared above ScopedReleaseNotes,
    /// because static initializers run in textual order and that table reads this one.
    /// </summary>
    private static readonly Dictionary<string, string[]> ReleaseNotes = new()
    {
        ["1.0.0"] = new[]
        {
            "Versión inicial del sistema.",
            "Módulos base de administración de inquilinos (Tenant) y seguridad.",
            "Infraestructura básica de CRM y ERP."
        },
        ["1.0.1"] = new[]
        {
            "Corrección de advertencias de compilación y nulabilidad en DTOs de AFIP.",
            "Ajustes de compatibilidad en validadores de extensiones de archivos.",
            "Optimización de búsquedas paginadas en solicitudes de Lookup."
        },
        ["10.26.1010.1"] = new[]
        {
            "Catálogo de Productos: nueva barra de filtros en dos filas balanceadas con botones de acción alineados a la derecha.",
            "Puntos de Venta: posibilidad de cargar o pegar manualmente el Hardware ID de otra PC para vincular cajas remotas.",
            "Promociones Comerciales: chip indicador de 'Vencida' en la grilla y nuevo filtro para separar promociones vigentes de expiradas.",
            "Proveedores: consulta automática al padrón de AFIP/ARCA mediante CUIT para autocompletar razón social, domicilio fiscal y condición IVA.",
            "Clientes: rediseño modular del formulario en tres bloques visuales (Datos Fiscales ARCA, Datos Personales y Configuración ERP) con controles simétricos de estado y promociones."
        },
        ["10.26.1010.2"] = new[]
        {
            "Notificación visual de actualizaciones: nuevo botón 'Restart to Update →' en la barra superior al completarse la descarga en segundo plano.",
            "Actualizaciones seguras con confirmación previa: diálogo fail-safe para garantizar el guardado del trabajo antes de reiniciar la aplicación.",
            "Servicio desacoplado AppUpdateService: descargas pasivas y sin bloqueos de interfaz mediante integración transparente con Velopack.",
            "Protección en pipeline de publicación: ventana de gracia con cierre manual voluntario antes de forzar el proceso, priorizando la continuidad de ejecución."
        },
        ["10.26.1010.3"] = new[]
        {
            "Ciclo de vida de sesiones ininterrumpido: eliminación total del cierre forzado de sesión en segundo plano. La descarga pasiva de versiones ya no interrumpe operaciones en curso ni procesos de venta.",
            "Actualización bajo demanda con confirmación explícita: nuevo diálogo 'Actualizar y Reiniciar' con advertencia clara sobre el reinicio y cierre de sesión, permitiendo posponer libremente con 'Más Tarde'.",
            "Instalación pasiva en arranque: las actualizaciones descargadas se aplican limpiamente en el próximo inicio de la aplicación al cerrarla normalmente al finalizar la jornada.",
            "Diseño adaptativo de interfaz: botón superior adaptado a las variables temáticas de MudBlazor y notificaciones no intrusivas en pantalla."
        },
        ["10.26.1010.4"] = new[]
        {
            "Carga de Facturas de Compra: visualización del código interno del producto en grilla y selectores.",
            "Precios y Márgenes en Compras: visualización y cálculo automático de precio actual, margen de ganancia y precio final de venta.",
            "Estandarización de Porcentajes: visualización estricta de alícuotas de IVA y márgenes a dos decimales (ej. 21,00%, 10,50%, 27,00%).",
            "Optimización de Grilla de Compras: ajuste de proporciones de columnas con mayor espacio y visibilidad completa para el margen de ganancia.",
            "Gestión de Lotes y Vencimientos: activación corregida del menú desplegable para asignación rápida de lotes (+ Lote).",
            "Interfaz y Notificaciones: botón de reinicio y actualización en barra superior en castellano ('Reiniciar para actualizar →')."
        },
        ["10.26.1010.6"] = new[]
        {
            "Syrilix Punto Comunidad: migración a nuevo dominio oficial red-comercial.example y actualización integral de marca.",
            "Catálogo Enterprise de Categorías: clasificación multinivel con rubros y subcategorías (especialidades) en Registro, Perfil y Directorio.",
            "Geolocalización por Cercanía: Provincias y Ciudades normalizadas, filtrado por GPS, cálculo de distancia exacta en km y radio de cobertura configurable.",
            "Mensajería Comunitaria: mensajería interna entre usuarios autenticados con alternativa a WhatsApp.",
            "Navegación Web Mejorada: persistencia del menú lateral en versión de escritorio durante la navegación y optimización de cabecera."
        },
        ["10.26.1010.5"] = new[]
        {
            "Syrilix Community Mobile-First: rediseño integral de la experiencia táctil y PWA para smartphones de 360px a 430px.",
            "Navegación Inferior (Thumb Zone): nueva barra fija con accesos rápidos a Muro, Ofertas B2B, Pools de Compra, Chat y Menú de opciones.",
            "Carruseles Táctiles de Píldoras: exploración ágil de categorías y filtros mediante scroll horizontal suave sin desbordes.",
            "Botones Flotantes de Acción (FAB): botón ergonómico para crear publicaciones, ofertas y cotizaciones al alcance del pulgar.",
            "Diálogos Móviles Bottom-Sheet: modales anclados en la parte inferior para operar cómodamente incluso con teclado virtual desplegado.",
            "Bolsa de Empleo y Perfil: tarjetas móviles táctiles en avisos laborales y rediseño adaptativo de perfil corporativo y mensajería en pantalla completa."
        },
        ["10.26.1012.4"] = new[]
        {
            "Catálogo Fiscal Completo de Comprobantes: soporte integral para Facturas (A, B, C, M), Notas de Crédito (A, B, C, M), Notas de Débito (A, B, C, M) y Otros comprobantes, con validación de duplicados por proveedor para comprobantes formales.",
            "Tratamiento Inteligente de Notas de Crédito de Proveedor: resta automática de la deuda en la cuenta corriente del proveedor y descuento de stock físico por devolución de mercadería, protegiendo los precios de venta del catálogo.",
            "Reversión Íntegra y Concurrencia Protegida: eliminación segura de comprobantes desde el listado con reversión atómica de movimientos de inventario y saldos de cuenta corriente sin errores de concurrencia.",
            "Formulario de Compras Inicializado Limpio: al ingresar a una nueva compra, el formulario inicia siempre vacío y listo para cargar, sin retener borradores ni datos residuales de sesiones previas.",
            "Constancia de Recepción y Control Administrativo: diálogo opcional al guardar o desde la grilla para emitir la constancia de recepción en formato oficial PDF A4 (con desglose impositivo y firmas para abrochar a la factura física) o en ticket térmico de 80mm.",
            "Panel de Liquidación y Totales para Gastos: carga directa y editable de importes para comprobantes de gastos e insumos sin stock, suprimiendo falsas advertencias de diferencias.",
            "Baja Inteligente y Domicilio de Proveedores: supresión física para proveedores sin compras previas, desactivación lógica para preservar la trazabilidad contable, y preservación confiable de localidad y provincia."
        },
        ["10.26.1013.1"] = new[]
        {
            "Filtro Geográfico Universal: nueva barra de filtros estandarizada con GPS, cascada de provincias/ciudades y radio en km en todas las secciones.",
            "Control de Cercanía y Distancias: cálculo automático de kilómetros hacia cada publicación para prevenir consultas y ventas inviables fuera de zona.",
            "Horarios Comerciales y Disponibilidad en Vivo: configuración de atención semanal, 24 horas y guardias de urgencia, con distintivo de estado en tiempo real (Abierto/Cerrado) y filtro 'Solo Abiertos Ahora' en Directorio.",
            "Vidriera Anti-Desperdicio: carga de imágenes locales/nube y asignación automática de fotos temáticas en alta calidad por rubro gastronómico.",
            "Galerías Multi-Imagen en Mosaico: presentación de hasta 8 imágenes en formato social con visor Lightbox en pantalla completa para ofertas B2B, portafolios y menús diarios.",
            "Promociones Gráficas y Flyers: precio opcional para folletos con múltiples productos, fechas de validez desde/hasta y botón de re-publicación diaria en 1 clic.",
            "Reputación Comercial Clara: identificación transparente 'Nuevo / Sin reseñas aún' en perfiles que recién comienzan sin valoraciones previas."
        },
        ["10.26.1013.2"] = new[]
        {
            "Adecuación Fiscal RG ARCA 5762: retiro y descarte definitivo de comprobantes clase M (Factura M, NC M, ND M) en selectores de compras conforme a la normativa vigente.",
            "Cálculo Integral de Retenciones en Facturas A: determinación automática del 100% de IVA facturado (total o alícuotas 21%, 10,5%, 27%) y 6% de Impuesto a las Ganancias sobre el neto gravado para proveedores bajo régimen especial.",
            "Gestión Financiera de Retenciones: deducción automática de retenciones impositivas en la cuenta corriente del proveedor con determinación del neto exacto a transferir.",
            "Garantía de Estabilidad Contable: validación integral y precisión en cálculos impositivos, constancias de recepción y reportes administrativos."
        },
        ["10.26.1013.3"] = new[]
        {
            "Flujo de Ciclo de Vida en Compras: separación clara entre la preparación de comprobantes (Borrador) y su confirmación definitiva (Confirmado).",
            "Guardado como Borrador (F9): permite cargar y editar renglones, fechas e importes sin afectar el inventario físico, sin registrar deuda en la cuenta corriente del proveedor, sin alterar los costos o precios del catálogo y sin habilitar la impresión de comprobantes oficiales.",
            "Confirmación Atómica de Compra (F10): ejecuta el ingreso formal al stock físico, asigna o crea lotes de vencimiento, actualiza costos y precios en el catálogo, aplica la deuda a la cuenta corriente del proveedor y habilita la constancia de recepción (PDF A4 y Ticket 80mm).",
            "Inmutabilidad y Trazabilidad: una vez confirmada, la compra queda estrictamente bloqueada contra modificaciones en modo de Sólo Lectura para preservar la integridad operativa y contable.",
            "Gestión Dinámica en Grilla: nueva columna con indicadores de estado (Borrador en amarillo, Confirmado en verde y Anulado en rojo), acciones contextuales por fila y descarte seguro de borradores sin reversiones de inventario."
        },
        ["10.26.1013.4"] = new[]
        {
            "Comunidad y Muro Social: visualización fluida y estable de publicaciones con fotografías adjuntas y álbumes comerciales, evitando caídas inesperadas de conexión.",
            "Indicador de Conectividad en Tiempo Real: actualización reactiva e inmediata del estado de enlace con la red comercial con opción de reintento manual bajo demanda.",
            "Almacenamiento MinIO Corporativo: estandarización del motor de subida, descarga y eliminación de fotos bajo la misma arquitectura de alta velocidad y resiliencia de Syrilix ERP y CRM.",
            "Persistencia de Sesión: conservación ininterrumpida de credenciales y sesiones de comercios ante reinicios y actualizaciones de la plataforma."
        },
        ["10.26.1013.5"] = new[]
        {
            "Filtro de Publicaciones Vigentes: nuevo control en todos los muros comerciales (Marketplace, Pedidos de Cotización, Liquidaciones y Grupos de Compra) para ocultar publicaciones expiradas y mantener la vista limpia.",
            "Formato Monetario Enterprise: estandarización de importes y presupuestos en el Radar de Oportunidades y Tablón Inverso con formato de moneda argentino ($ N0) sin caracteres genéricos.",
            "Estabilidad en Muro y Reacciones: actualización instantánea al dar Me Gusta sin recargar el feed ni alterar la posición ni el orden cronológico de las publicaciones.",
            "Sincronización Real de Respuestas: contadores de comentarios y respuestas sincronizados con total fidelidad a los datos reales de la comunidad.",
            "Persistencia de Filtros de Ubicación y GPS: almacenamiento automático en el navegador de los filtros de cercanía (GPS, radio de búsqueda y localidad) para conservarlos entre sesiones.",
            "Carga Segura de Fotografías: habilitación de subida de imágenes para todos los comercios registrados con validación estricta de extensiones visuales y previsualizaciones nítidas.",
            "Estabilidad de Posición al Editar Ofertas: persistencia de la posición de las ofertas comerciales en la grilla tras su edición o guardado."
        },
        ["10.26.1013.6"] = new[]
        {
            "Directorio Comercial con Acceso Directo a Publicaciones: incorporación de chips interactivos con contadores de publicaciones activas (Ofertas, Pedidos de Cotización, Liquidaciones, Grupos de Compra y Novedades) en cada tarjeta del directorio.",
            "Filtro Exclusivo de Publicaciones Vigentes: exclusión estricta de elementos vencidos, cerrados o fuera de stock tanto en los conteos de perfil como en las vistas comerciales navegables.",
            "Pestaña de Publicaciones en Perfil Comercial: nueva pestaña dedicada en el perfil del negocio con visualización integral de todo el catálogo activo organizado por secciones y accesos directos.",
            "Navegación Parametrizada por Comercio: soporte de filtrado específico por comercio en todos los módulos comerciales con banner superior de contexto y botón de descarte."
        },
        ["10.26.1013.7"] = new[]
        {
            "Detección Precisa de Actualizaciones de Escritorio: las notificaciones de nueva versión disponible ahora se activan únicamente cuando existe un nuevo instalador del cliente listo para descargar.",
            "Inicio de Sesión sin Falsas Alertas: eliminación de avisos innecesarios al ingresar al sistema cuando solo hubo mantenimiento en los servidores en la nube.",
            "Verificación de Versión desde el Inicio de Sesión: posibilidad de comprobar e instalar nuevas versiones directamente desde la pantalla de ingreso antes de iniciar la jornada.",
            "Diálogo de Estado de Aplicación Simplificado: ventana informativa clara y con botón único de confirmación al verificar que la aplicación se encuentra al día."
        },
        ["10.26.1013.8"] = new[]
        {
            "Centro de Alertas y Notificaciones por Cuenta: nueva pantalla dedicada en cada cuenta y pestaña en el perfil comercial para personalizar canales de entrega (Campana In-App, Notificaciones Push en Celular/PC y Correo Electrónico) y consultar la bandeja histórica.",
            "Radar de Ofertas Generales y Comercios Seguidos: alertas inteligentes preconfiguradas por defecto y personalizables sobre nuevas ofertas comerciales en tu zona, publicaciones de comercios que seguís, pedidos de cotización (RFQ), liquidaciones, pools de compra y actividad directa.",
            "Notificaciones Push Móviles en Segundo Plano: recepción de avisos comerciales en tiempo real directamente en la barra de notificaciones del celular o escritorio incluso con la aplicación cerrada, con botón de prueba instantánea.",
            "Instalación Directa de App (PWA): nuevo botón y banner de descarga directa dentro de la plataforma para instalar Punto Comunidad en el celular o computadora en un toque, con guía visual integrada para dispositivos iOS y Android.",
            "Buscador Inteligente de Provincias y Localidades: selectores unificados con autocompletado instantáneo y búsqueda por texto en filtros geográficos, registro, perfil comercial y avisos de toda la red."
        },
        ["10.26.1014.1"] = new[]
        {
            "Resiliencia en Generación de Reportes PDF: tolerancia y resiliencia ante fuentes tipográficas no disponibles en el entorno operativo sin interrumpir la visualización previa ni la impresión de movimientos de caja y compras.",
            "Máquina de Estados en Compras: integración de la máquina de estados declarativa (PurchaseStateMachine) para asegurar transiciones válidas y consistentes en todo el ciclo de vida de los comprobantes.",
            "Seguridad e Interoperabilidad del Ecosistema: validación de autenticación inter-servicio mediante operaciones criptográficas de tiempo constante y aislamiento seguro en sincronizaciones del sistema.",
            "Optimización de Punto Comunidad en Escritorio: integración de accesos directos desde el cliente ERP hacia la red comercial comunitaria para gestión unificada.",
            "Compatibilidad de Versión: cliente de escritorio v10.26.1014.1 respaldado por API v10.26.1013.1 con total desacoplamiento de despliegue."
        },
        ["10.26.1015.2"] = new[]
        {
            "Entrega Instantánea de Códigos de Verificación (OTP) y Alertas: optimización del canal transaccional de correo electrónico para recepción inmediata de códigos de validación de cuenta y notificaciones comerciales.",
            "Recuperación de Contraseña Reforzada: mayor confiabilidad y protección de seguridad en el envío de enlaces de restablecimiento de acceso.",
            "Aislamiento de Correo Corporativo: preservación íntegra de las configuraciones de correo propias de cada empresa y usuario comercial."
        },
        ["10.26.1016.1"] = new[]
        {
            "Planes de Punto Comunidad Configurables: nueva sección en el formulario de planes para definir los cupos de publicación por tipo (ofertas comerciales, rescate anti-desperdicio, avisos de empleo, grupos de compra, pedidos de cotización y obras en showroom), con opción de cupo ilimitado.",
            "Tarifas a Demanda Centralizadas: configuración de precios de destaques por 7, 15 y 30 días, del cupo de publicación extra y de los créditos de destaque mensuales incluidos en cada plan.",
            "Control de Almacenamiento Multimedia: definición del espacio base por plan, del tamaño y precio de cada ampliación y del tope máximo de ampliaciones permitidas por comercio.",
            "Suscripciones y Comprobantes Unificados: las suscripciones de Punto Comunidad y sus compras a demanda (destaques, cupos extra y ampliaciones de almacenamiento) quedan registradas junto al resto de la facturación de cada cliente.",
            "Bonificación Automática para Clientes ERP y CRM: los clientes con Syrilix ERP o Syrilix CRM activo reciben Punto Comunidad Pro incluido sin costo.",
            "Baja al Fin del Período Abonado: al cancelar una suscripción, el servicio Pro se mantiene activo hasta el último día del período ya pagado y luego pasa automáticamente al plan gratuito."
        },
        ["10.26.1016.3"] = new[]
        {
            "Anulación Integral de Compras: las facturas de compra y notas de crédito confirmadas transicionan de forma segura al estado 'Anulado' preservando la trazabilidad documental y fiscal sin destrucción física.",
            "Reversión Automática de Stock: ajuste inmediato e inverso de existencias en el depósito (restando mercadería en compras o reingresándola en notas de crédito).",
            "Cancelación de Deuda a Proveedores: descuento inmediato y atómico del saldo adeudado en la cuenta corriente del proveedor con protección total contra colisiones de concurrencia.",
            "Experiencia de Usuario en Compras: protección visual que oculta la re-anulación en comprobantes ya cancelados y diálogos de confirmación claros y descriptivos."
        },
        ["10.26.1016.4"] = new[]
        {
            "Visualización de Estado en Compras: incorporación de distintivo visual (Completada, Anulado, Borrador) en la cabecera del detalle de comprobantes y advertencia explicativa si la compra fue cancelada.",
            "Constancias e Impresión de Recepción: indicación clara del estado en el diálogo modal, en el reporte PDF A4 con sello destacado de anulación y en tickets térmicos de 80mm.",
            "Corrección de Diálogo de Constancia: resolución de superposición en el botón de cierre para una experiencia limpia y ágil."
        },
        ["10.26.1016.5"] = new[]
        {
            "Descarte Físico de Borradores de Compra: eliminación atómica y limpia de comprobantes en borrador y sus renglones sin bloqueos de concurrencia optimista.",
            "Integridad Referencial en Compras: incorporación de borrado en cascada (ON DELETE CASCADE) a nivel de base de datos para garantizar la consistencia entre compras y productos.",
            "Control y Avisos de Descuentos en POS: alerta visual informativa en tiempo real cuando un descuento supera el porcentaje máximo autorizado por la empresa.",
            "Búsqueda Unificada de Artículos: nuevo componente de filtrado avanzado para optimizar la localización rápida de productos por rubro, marca y categoría.",
            "Reportes de Existencias y Catálogo: modernización de la grilla de productos con carga optimizada y soporte visual para auditoría de inventario y precios.",
            "Estabilidad y Resiliencia en Conectividad: blindaje ante demoras transitorias de caché de sesión para evitar interrupciones de conexión en el cliente."
        },
        ["10.26.1016.6"] = new[]
        {
            "Reporte de Ventas con Panel Lateral Interactivo: nuevo cajón lateral accesible por clic en fila o botón de detalle, permitiendo auditar artículos facturados, medios de pago, promociones y desglose impositivo.",
            "Visualización Fiscal y Cobros Múltiples: acceso instantáneo al CAE, vencimiento, desglose de pagos combinados y números de operación de pasarelas de pago.",
            "Resiliencia en Generación de Facturas PDF: resolución de fallas en comprobantes de Consumidor Final o clientes sin ficha persistida, garantizando la descarga inmediata del PDF.",
            "Corrección de Notificaciones de Error: sustitución de advertencias erróneas de permisos por mensajes certeros y explicativos sobre el estado fiscal del comprobante.",
            "Acciones Directas en Detalle: botones integrados para descarga de factura en PDF e impresión de ticket térmico directamente desde el panel lateral."
        },
        ["10.26.1016.8"] = new[]
        {
            "Formateo Inteligente de Stock por Unidad: visualización entera sin decimales para artículos por unidad y 3 decimales exactos para unidades de medida fraccionables (kg, litros, metros, kilómetros, gramos) en Control de Stock, Alertas de Stock, Auditoría de Movimientos, Catálogo, Lotes y Reportes.",
            "Ajuste Manual de Stock Nivel Enterprise: nuevo modo dual que permite fijar directamente el stock físico real en estantería (calculando automáticamente la diferencia para sanear saldos negativos) o ajustar por variación (+/-), con previsualización en vivo por depósito, botón rápido 'Poner en 0' y motivos de auditoría rápidos.",
            "Filtro y Distintivo de Stock Negativo: incorporación del filtro 'Stock Negativo' (< 0) separado de 'Sin Stock' (== 0) en Control de Stock, con identificación visual diferenciada en la columna de estado.",
            "Simplificación de Grillas del Sistema: remoción de filtros redundantes por columna para priorizar el ordenamiento directo en cabeceras y los paneles de filtrado superiores dedicados."
        },
        ["10.26.1017.1"] = new[]
        {
            "Gestión Unificada de Profesionales y Comercios de Punto Comunidad: todos los usuarios profesionales se registran y visualizan automáticamente en el listado de inquilinos con su insignia 'Community'.",
            "Otorgamiento de Planes Bonificados y Cortesías: nuevo panel en la ficha del cliente para activar el Plan Community Pro 100% bonificado con vigencia configurable (+15 días, +30 días, +6 meses, +1 año o permanente).",
            "Asignación Manual de Créditos y Almacenamiento: ajuste directo de créditos mensuales de destaque (Boost), cupos de publicación extra y almacenamiento multimedia adicional en MB.",
            "Sincronización Bidireccional y Vencimiento Automático: los cambios de plan, bonificaciones o suspensiones se reflejan en el acto en Punto Comunidad, regresando automáticamente al Plan Gratuito cuando vence una bonificación temporal."
        },
        ["10.26.1021.1"] = new[]
        {
            "Módulo E-Commerce SaaS Integrado: lanzamiento de la tienda online con catálogo responsivo, carrito flotante, búsqueda en vivo, variantes de talles/colores y checkout optimizado.",
            "Autenticación Segura y Acceso Directo de Administradores: registro y acceso seguro para clientes con cifrado PBKDF2 HMAC-SHA512, activación de cuentas existentes y login directo de usuarios del ERP con rol de administración.",
            "Control de Stock Multicanal y Prevención de Sobrevendidos: configuración por producto para venta presencial, online o ambas, sincronizando existencias contra el depósito web asignado.",
            "Integración de Pagos con Mercado Pago Checkout Pro: pasarela de pagos online con generación de links de cobro, conciliación de estados y soporte para transferencia bancaria con bonificación configurable.",
            "Personalización y Logística de Tienda: configuración centralizada en ERP de colores de marca, logotipo, barra superior de anuncios, costo de flete y políticas de envío gratis."
        },
        ["10.26.1021.2"] = new[]
        {
            "Panel de Diseño y Personalización de Tienda en Vivo: nuevo panel lateral para administradores con selección de temas visuales (Oscuro, Claro, Steel Navy y Colorido), 5 tipografías, colores corporativos, barra superior de anuncios y subida de logotipo con previsualización instantánea.",
            "Mi Cuenta e Historial de Pedidos Online: nueva sección de perfil para clientes con consulta de estado de pedidos en tiempo real, desglose de artículos y edición de datos personales y dirección de entrega.",
            "Acceso Directo SSO a Tienda Online desde ERP: nuevo botón en la barra superior de Syrilix ERP para ingresar directamente a la tienda online con sesión de administrador autenticada.",
            "Catálogo de Productos Optimizado: filtrado por marcas reales en inventario, filtro rápido de disponibilidad ('Solo con stock' / 'Mostrar todos' ubicando agotados al final), ordenamiento por mayor stock, menor/mayor precio, más recientes y nombre, y visualización limpia de precios en moneda local.",
            "Aislamiento Multi-Tienda y Carga Instantánea sin Parpadeos: persistencia instantánea del tema visual configurado al recargar la página (F5), aislamiento de sesión y carrito por subdominio, y pantalla de aviso para tiendas no habilitadas o inexistentes."
        },
        ["10.26.1022.1"] = new[]
        {
            "Depuración Masiva de Productos Inactivos: nueva pantalla para identificar y dar de baja de forma segura artículos inactivos históricos con más de 2 años de antigüedad, con filtros combinados por fecha de corte, categoría, marca, nombre y código de producto.",
            "Tienda Online - Estandarización de Unidades y Stock: visualización exacta de existencias según la unidad de medida, mostrando cantidades enteras sin decimales para unidades (ej: '36 unidades') y tres decimales para artículos fraccionables (ej: '1,500 kg').",
            "Páginas de Términos y Condiciones y Privacidad en Tienda Online: nuevas secciones institucionales adaptadas con los datos del comercio, reglas generales de marketplace, facturación fiscal electrónica con ARCA y pasarela de pago segura.",
            "Catálogo Exclusivo de Ofertas y Promociones: nueva página dedicada (/offers) accesible desde la barra superior y pie de página para destacar artículos con precio promocional y porcentaje de descuento en tiempo real.",
            "Identidad y Pie de Página de Tienda: integración del isotipo oficial de Syrilix Core junto al copyright con enlace directo al portal principal del SaaS."
        },
        ["10.26.1022.2"] = new[]
        {
            "Tienda Online - Autenticación de Dos Factores (2FA): mayor seguridad en el acceso de clientes mediante código de verificación de 6 dígitos enviado por correo electrónico o aplicación autenticadora (Google Authenticator con código QR configurable desde Mi Cuenta).",
            "Etiquetado Frontal y Octógonos Alimentarios (Ley 27.642): configuración de los 5 sellos octagonales de exceso nutricional y las 2 leyendas precautorias en la ficha del producto, con exhibición gráfica oficial en el detalle del artículo en la tienda online.",
            "Identidad Visual en Cabecera y Barra de Anuncios: visualización limpia del logotipo oficial acompañado de la etiqueta institucional del comercio con contraste adaptativo, título dinámico en la pestaña del navegador y barra superior de anuncios promocionales fija siempre visible.",
            "Flujo de Checkout Protegido: validación automática de sesión antes de iniciar el pago, redirigiendo al inicio de sesión o registro de cuenta y retomando la compra sin perder el carrito.",
            "Depuración Masiva de Productos Optimizada: nuevo filtro 'Solo con stock > 0' para auditar candidatos con existencias, paginación de alto rendimiento en pantalla para catálogos de miles de artículos y procesamiento masivo por lotes."
        },
        ["10.26.1024.2"] = new[]
        {
            "Categorías Múltiples y Subcategorías en Productos: soporte para asociar múltiples categorías a cada artículo mediante un selector interactivo tipo tag, conservando la categoría principal.",
            "Tags Libres de Búsqueda: incorporación de etiquetas personalizadas en la ficha del producto para potenciar y enriquecer los resultados de búsqueda en el ERP y la Tienda Web.",
            "Depuración Inteligente de Productos: orden optimizado de filtros (primero Marca, luego Categoría), ejecución instantánea al presionar Enter, exclusión automática de artículos inactivos y opción de conversión directa de eliminación a inactivación con selector individual y masivo.",
            "Tienda Online - Navegación y Filtros Avanzados: selector multi-categoría para filtrar por múltiples sectores a la vez, nuevo buscador autocompletable en el filtro de Marcas y menú superior desplegable de categorías.",
            "Tienda Online - Portada Modular / Landing Page: portada configurable con vitrina de productos destacados, barra de beneficios comerciales, presentación del local e información de contacto con acceso directo a WhatsApp."
        },
        ["10.26.1022.4"] = new[]
        {
            "Tienda Online - Transparencia Automática de Logos: conversión inteligente de fondos blancos a PNG transparente con recorte automático de márgenes al subir nuevos logotipos o procesar el logo actual desde el Panel de Administración.",
            "Modo de Contraste Adaptativo en Cabecera: nuevo selector de visualización del logo en el Header (Auto según color del Header, Blanco Puro, Pastilla Blanca y Original) con vista previa en tiempo real para garantizar legibilidad sobre fondos oscuros o claros."
        },
        ["10.26.1025.2"] = new[]
        {
            "Navegación Lateral Ejecutiva (Modo Rail 64px): barra de íconos compacta con expansión flotante suave al mantener el cursor, sin desplazar el contenido principal ni los indicadores activos.",
            "Puente de Sincronización Legacy (Sync Bridge): nuevo módulo en Configuración -> Sistema para conectar bases de datos externas (SQL Server, PostgreSQL, MySQL/MariaDB y Firebird), previsualizar lotes y sincronizar clientes, proveedores, artículos y stock.",
            "Respaldo Local Directo de Base de Datos: descarga directa del archivo de respaldo en el equipo local junto a la restauración en un clic.",
            "Depuración Masiva de Productos Mejorada: ordenamiento interactivo en todas las columnas, controles de selección unificados y grilla adaptable a la altura de pantalla.",
            "Tienda Online - Banners Promocionales Dinámicos: tres estilos de exhibición en portada (Carrusel, Stories y Vitrina), generador visual de destinos combinando Ofertas, Destacados, Marca y Categoría, y visualización interactiva de subcategorías y #tags en la ficha del producto.",
            "Tienda Online - Mapa Interactivo y Personalización Visual: sucursales seleccionables en vivo sobre Google Maps, imágenes dedicadas para tarjetas de Categorías Principales y configuración dual de puntero del mouse (normal e interactivo)."
        },
        ["10.26.1025.3"] = new[]
        {
            "Motor Híbrido de Logística y Envíos E-Commerce: configuración de zonas de reparto propias por rangos de Código Postal, provincias y distancia (cadetería local y comisionistas regionales hasta 100 km), con costo base, adicional por kilo excedente y umbral de Envío Gratis exclusivo por zona.",
            "Envío a Coordinar y Franjas Horarias de Retiro/Entrega: nueva modalidad configurable 'Envío a Coordinar entre Comprador y Vendedor', tiempo estimado de preparación para retiro en sucursal (ej. disponible 1 hora después de confirmado el pedido) y selector de franjas horarias preferidas en el Checkout.",
            "Integración Multi-Correo Nacional con Zipnova API v2: cotización automática en tiempo real para Andreani, OCA y Correo Argentino a domicilio o sucursal según peso y volumen (aforo) del carrito, con probador de conexión integrado en el ERP.",
            "Dimensiones Volumétricas y Rótulo de Envío Térmico PDF (100x150mm): registro de alto, ancho y largo (cm) en productos, dimensiones de bulto por defecto y emisión en un clic de etiquetas térmicas 4x6\" con código QR desde el Pedido de Venta."
        },
        ["10.26.1025.4"] = new[]
        {
            "Centralización de Logística y Envíos en el Drawer de Administración de la Tienda Online: la gestión completa de Zonas de Envío propias (CP, provincias y comisionistas hasta 100 km), Envío a Coordinar, horarios de retiro/entrega y credenciales de Zipnova Multi-Correo se integra ahora directamente en la pestaña 'Comercial' del panel lateral de la Tienda Online.",
            "Simplificación de la Ficha de Empresa en ERP Desktop: eliminación definitiva de la pestaña redundante 'Tienda Online (E-Commerce)' en el Panel y Formulario de Empresa para evitar duplicación de configuraciones con el portal web.",
            "Integración Multi-Canal de Mercado Pago (Online vs. Presencial): selección automática de credenciales del canal 'Online' para Checkout Pro en la Tienda Web, inclusión del costo de envío como ítem detallado en la preferencia de pago y confirmación automática del pedido al aprobarse el webhook."
        },
        ["10.26.1026.1"] = new[]
        {
            "Canal de Venta en Promociones Comerciales (Presencial y Online, Solo Presencial, Solo Online): posibilidad de definir en qué canal aplica cada promoción, con columna y filtro por canal en la grilla de Promociones del ERP.",
            "Reconocimiento Automático de Promociones Web al Facturar en el ERP Local: los pedidos originados en la Tienda Online conservan el identificador y descuento de la promoción web al cargarse en el POS o facturarse desde Pedidos de Venta, sin activar promociones 'Solo Online' cuando se busca o escanea un producto manualmente en el local.",
            "Corrección de Contadores por Categoría y Chips Rápidos de Envío en la Tienda Online: normalización del conteo único de artículos por categoría y subcategoría, restauración de chips prefijados de Envío Gratis ($30.000 a $100.000), nuevos chips rápidos para Costo de Envío Estándar y botón compacto '+ Nueva' en Zonas de Envío."
        },
        ["10.26.1026.2"] = new[]
        {
            "Puente de Convivencia Legacy: persistencia completa de configuraciones (cadena de conexión, esquema predeterminado, mapeos de tablas y perfiles de sincronización) tanto en base de datos multi-tenant como en almacenamiento local resiliente.",
            "Enlace Inmediato y Responsivo en Interfaz: actualización en tiempo real de los campos de conexión y esquema sin requerir cambio de foco, garantizando que las pruebas y guardados reflejen exactamente los valores tipeados.",
            "Resiliencia y Monitoreo de Sincronización: límites de espera optimizados para evitar bloqueos de interfaz durante la introspección o sincronización con la nube, e historial estructurado de lotes sincronizados para un monitoreo transparente de convivencia."
        },
        ["10.26.1026.3"] = new[]
        {
            "Auditoría y Trazabilidad en Convivencia Legacy: inclusión de columna de auditoría LastUpdate en tablas LegacySyncConfig y LegacySyncLog para compatibilidad total con el interceptor de auditoría y persistencia limpia en bases de datos multi-tenant.",
            "Retroalimentación Precisa en Pantalla: propagación y visualización inmediata de alertas cuando el servidor reporta un error al guardar perfiles de mapeo, eliminando falsos positivos de guardado.",
            "Sanitización de Codificación: normalización y eliminación de secuencias de caracteres incorrectos en mensajes de estado y notificaciones del servicio de sincronización."
        },
        ["10.26.1026.4"] = new[]
        {
            "Configuración de Empresa Adaptativa a Rubros: nuevo control en el perfil de empresa para activar o desactivar la sección de 'Etiquetado Frontal / Octógonos Alimentarios (Ley 27.642)' en el catálogo y formulario de productos, simplificando la experiencia para rubros no alimentarios como librerías, ferreterías e indumentaria.",
            "Conciliación y Facturación Electrónica ARCA Resiliente: resolución del ciclo de reintento en comprobantes diferidos mediante la detección precisa del rango de comprobantes en consultas SOAP y persistencia garantizada del estado autorizado en base de datos.",
            "Seguridad y Auditoría Impositiva: anonimización y sanitización estricta de tokens de autorización y firmas digitales en los registros de auditoría y diagnóstico de los servicios web de ARCA."
        },
        ["10.26.1027.1"] = new[]
        {
            "Cuentas y Remitentes de Email Multi-Canal (Gmail Gratis / Resend / SMTP): nuevo administrador en Configuración de Empresa -> Integraciones para configurar una o múltiples cuentas de correo o reutilizar el mismo servidor con distintos remitentes (Sender) según el uso (Login y Seguridad 2FA, Pedidos y Facturación, o General), incluyendo guía paso a paso para cuentas gratuitas de Google, clonación rápida de remitentes y prueba de envío en vivo.",
            "Notificaciones Automáticas del Ciclo de Vida de Pedidos y Factura PDF Adjunta: envío automático de correos en cada etapa del pedido de la Tienda Online (Pedido Recibido, Confirmado, En Camino / Listo para Retirar, Facturado con el archivo PDF del comprobante adjunto y Cancelado).",
            "Experiencia E-Commerce Renovada en Tienda Online: barra dinámica de progreso hacia Envío Gratis, buscador predictivo con miniaturas y precios en vivo, galería de producto con zoom, opción de Factura A con validación de CUIT en Checkout, botón 'Volver a Comprar' en Mis Pedidos y navegación móvil optimizada."
        },
        ["10.26.1028.1"] = new[]
        {
            "Etiquetas de Promoción y Exclusivo Online en Tienda Web: visualización en tarjetas de catálogo, portada, ofertas, favoritos y vista rápida del sello 'EXCLUSIVO ONLINE', etiquetas dinámicas de beneficio ('2do al 80%', '3x2', '-XX%'), condición de compra ('Llevando 2', 'Llevando 3'), precio efectivo por unidad ('$X.XXX c/u') y precio regular unitario.",
            "Recálculo Reactivo de Promociones por Volumen en Carrito: cálculo automático en vivo de descuentos en segunda unidad y promociones 'Llevá X Pagá Y' en el carrito y drawer lateral, con sugerencia interactiva de 1 clic para completar las unidades necesarias y desglose de ahorro promocional.",
            "Ficha Técnica Editorial, Certificados de Calidad y Productos Relacionados Inteligentes: nuevo selector visual de certificados en el formulario de productos del ERP (Sin T.A.C.C., 100% Vegano, Orgánico, Kosher, Sin Lactosa, Cruelty Free y Envase Reciclable), secciones desplegables de Descripción, Especificaciones y Certificados y Sellos en la ficha del producto, y nuevo motor de relevancia para Productos Relacionados."
        },
        ["10.26.1028.2"] = new[]
        {
            "Control de Cupo Multi-CUIT y Depósitos: indicadores visibles en tiempo real de razones sociales ('CUITs Activos: X / Máx') y depósitos ('Depósitos Activos: X / Máx') en las pantallas de Empresas y Gestión de Depósitos, con validación preventiva según el plan o ampliaciones contratadas.",
            "Ampliaciones de Cupo y Módulos Adicionales a Medida: soporte para contratar razones sociales extra, depósitos adicionales, usuarios o módulos funcionales individuales (como Tienda Online B2C) sobre el plan actual sin necesidad de migrar de plan completo.",
            "Administración Contextual de Planes y Suscripciones: formularios de planes y clientes con límites, tarifas de excedentes y selección de módulos filtrados dinámicamente según la aplicación contratada."
        },
        ["10.26.1029.1"] = new[]
        {
            "Seguridad de Cuenta y Gestión de Sesión en Escritorio: pantalla dedicada de actualización obligatoria de contraseña en primer ingreso o tras blanqueo administrativo, perfil de usuario centralizado, redirección inmediata al inicio de sesión ante accesos sin sesión activa y cierre de sesión fluido sin interrupciones.",
            "Estabilidad Operativa en Administración y Stock: mejoras visuales y de interacción en las pantallas de Importación Masiva de Datos, Envío de Correos y Control de Lotes Próximos a Vencer.",
            "Tienda Online Multi-Alícuota y Control de Disponibilidad: desglose exacto de precios sin impuestos según la alícuota real de IVA de cada artículo (0% exento, 10,5%, 21% y 27%), bloqueo automático del catálogo público cuando la Tienda Online está desactivada y nueva imagen de referencia para artículos sin fotografía."
        },
        ["10.26.1031.1"] = new[]
        {
            "Análisis de Tendencias de Compras y Control de Gastos: depuración contable en Gastos Totales, Facturas Procesadas y Ranking de Proveedores con exclusión estricta de borradores y compras anuladas, cómputo neto deductivo de Notas de Crédito, registro exclusivo de órdenes de pago reales y cálculo real de Variación de Gastos contra el período anterior equivalente.",
            "Visualización Optimizada de Evolución de Compras: gráfico de tendencias con etiquetas claras de fechas en el eje horizontal y altura adaptada para un seguimiento visual inmediato de los consumos periódicos.",
            "Control Dinámico de Deudas a Proveedores: indicador de deuda en pantalla de proveedores adaptado en tiempo real al filtro de estado (proveedores activos, inactivos o deuda global completa), garantizando total transparencia sobre obligaciones comerciales pendientes.",
            "Persistencia de Filtros en Proveedores: conservación automática del término de búsqueda, selector de estado y filtro de deudores al consultar cuentas corrientes y regresar a la grilla.",
            "Gestión y Corrección de Pagos a Proveedores: posibilidad de editar y eliminar pagos registrados en cuenta corriente con recálculo automático de imputaciones, y botón directo para pagar saldo total pendiente evitando errores de tipeo.",
            "Aislamiento Integral entre Tienda Online y Gestión Interna: separación estricta entre cuentas de compradores de la Tienda Online y operadores del sistema, junto con validación en servidor de costos de envío, promociones y confirmación firmada de cobros electrónicos.",
            "Autenticación 2FA y Conexiones Externas Reforzadas: verificación de segundo factor protegida contra intentos repetidos, validación firmada en vinculación de cuentas de Google y resguardo seguro en sincronización de bases de datos externas y servicios de IA.",
            "Protección de Credenciales, Archivos y Copias de Seguridad: enmascaramiento de claves logísticas en configuraciones de tienda, verificación real del formato de imágenes de productos y logotipos, aislamiento multi-empresa en documentos y controles reforzados en respaldos.",
            "Cambio Obligatorio de Contraseña Temporal: hasta actualizar la clave asignada por el administrador solo se habilita la pantalla de cambio de contraseña, liberando el acceso automáticamente al completarlo.",
            "Imágenes Verificadas y 2FA más Claro: verificación real del formato de fotos de perfil y logotipos de empresa y Tienda Online, con mensajes de doble factor más claros y bloqueo temporal ante intentos repetidos.",
            "Alta de Clientes en Tienda Online Fluida: registro directo de nuevos compradores con generación automática de credenciales sin requerir ingreso previo de provincia o localidad, garantizando una experiencia de compra online ágil y confiable."
        },
        ["10.26.1101.1"] = new[]
        {
            "Estandarización y Unificación de Autenticación: nueva interfaz corporativa AuthShell para las pantallas de Recuperación de Acceso, Restablecimiento de Credenciales y Bloqueo de Pantalla.",
            "Política Unificada de Contraseñas Seguras: validación estándar y centralizada en todo el sistema (mínimo 8 caracteres, al menos una mayúscula, una minúscula, un número y un carácter especial) con verificación interactiva fail-fast.",
            "Formulario de Cambio de Contraseña Optimizado: rediseño visual del formulario con cabecera limpia, tarjeta explicativa de políticas de seguridad y conmutadores dinámicos de visualización de contraseña.",
            "Persistencia Confiable de Espacio de Trabajo: preservación automática del identificador del workspace (slug) en flujos de bloqueo de pantalla y recuperación de acceso."
        },
        ["10.26.1101.2"] = new[]
        {
            "Tablero de Tendencias: nuevo indicador de Compras Totales ubicado debajo de Ventas Totales con el importe bruto de compras confirmadas del período (descontando notas de crédito).",
            "Reporte Ejecutivo de Ganancias: nuevo indicador de Compras Netas ubicado debajo de Ventas Netas con el importe neto sin IVA de las compras del período, integrado también en la exportación CSV.",
            "Estandarización de Grillas en Reportes: cabeceras fijas y contenedor con desplazamiento interno en Reporte de Ventas, Reporte de Presupuestos, Reporte de Clientes y tablas de desglose de Ganancias."
        },
        ["10.26.1101.3"] = new[]
        {
            "Reporte Ejecutivo de Ganancias y Tablero de Tendencias: depuración del cálculo de Compras Netas y Compras Totales considerando exclusivamente comprobantes confirmados con movimiento vigente en cuenta corriente de proveedores.",
            "Consistencia de Importes Netos en Compras: resolución automática de importes netos cuando el total de la factura del proveedor fue ajustado manualmente o corresponde a comprobantes de gastos."
        },
        ["10.26.1103.1"] = new[]
        {
            "Permiso Dedicado de Tienda Online (Store): nuevo permiso granular 'Tienda Online (Store)' dentro del módulo de Ventas en la gestión de Roles, habilitando de forma explícita el acceso directo desde el menú lateral y el inicio de sesión único (SSO) hacia la tienda web.",
            "Seguridad Unificada de Inicio de Sesión y Bloqueo Temporal: estandarización de respuestas de autenticación ('Credenciales inválidas.') sin exponer la existencia de usuarios o espacios de trabajo, acompañada de bloqueo preventivo de 15 minutos tras 5 intentos fallidos consecutivos en ERP y Tienda Online.",
            "Resiliencia en Validación de Suscripción y Visibilidad de Módulos: sincronización fluida de módulos contratados y permisos de rol administrativo para garantizar la disponibilidad continua de facturación, reportes, empresa, usuarios y auditoría."
        },
        ["10.26.1103.2"] = new[]
        {
            "Nueva Identidad Unificada Syrilix ERP Desk: actualización integral de marca en pantalla de inicio de sesión, desbloqueo de sesión, configuración inicial, barra superior y aplicación nativa de escritorio.",
            "Grillas de Alta Densidad con Desplazamiento Interno Fijo: estandarización de las 71 pantallas de listados, finanzas, analítica, exportaciones fiscales y sincronización de Mercado Pago para desplazar únicamente el cuerpo de la tabla manteniendo cabeceras, filtros y paginador siempre visibles.",
            "Continuidad y Resiliencia de Conexión: recuperación automática transparente ante cierres por inactividad de conexiones de red en segundo plano sin interrumpir la operatoria en pantalla."
        },
        ["10.26.1103.3"] = new[]
        {
            "Validación Fluida de Dispositivo (Hardware ID) en Inicio: verificación directa de terminal e inquilino al abrir la aplicación sin requerir sesión previa activa, garantizando un paso limpio hacia la pantalla de inicio de sesión.",
            "Persistencia Compartida de Inquilino (Tenant ID) en Equipo Local: resguardo automático del identificador de empresa en el perfil compartido de la máquina para conservar la vinculación del puesto de trabajo entre actualizaciones del sistema."
        },
        ["10.26.1104.1"] = new[]
        {
            "Previsualización Estable de Imágenes y Archivos Multimedia: carga directa y confiable de logotipos de empresa, fotografías de productos, avatares de usuario y banners de la Tienda Online sin registros de error espurios al navegar rápidamente entre pantallas.",
            "Alertas de Cambios Sistemáticos de Precios: envío automático de notificaciones de seguridad a dirección cuando se detectan modificaciones masivas de precios en un intervalo breve, resolviendo correctamente los datos de la empresa activa.",
            "Aislamiento Multi-Empresa Estricto: resolución exclusiva de información dentro del espacio de trabajo de cada organización, optimizando los tiempos de respuesta y garantizando la separación total de datos."
        },
        ["10.26.1104.2"] = new[]
        {
            "Tablero de Tendencias — Cálculo Exacto de Evolución en el Período: la tarjeta de Crecimiento mide la variación real entre el primer y el último punto del rango de fechas seleccionado en perfecta coherencia con la curva del gráfico, comparando contra el período anterior únicamente cuando se filtra un solo día.",
            "Ticket Promedio Ponderado Real: cálculo exacto del Ticket Promedio dividiendo el total facturado sobre la cantidad total de comprobantes emitidos en el período analizado."
        },
        ["10.26.1105.1"] = new[]
        {
            "Actualización Transparente de Accesos Directos en Escritorio: migración automática de íconos en Escritorio, Menú Inicio y Barra de Tareas hacia Syrilix ERP Desk al aplicar nuevas versiones, garantizando que siempre se inicie la última edición instalada.",
            "Alta Rápida de Productos con Clasificación Predeterminada: asignación automática del tipo 'Producto Final' al dar de alta nuevos artículos en el catálogo sin requerir selección manual previa.",
            "Sincronización Segura de Facturación Electrónica y Borradores: conciliación sin colisiones entre ventas emitidas en vivo y autorización diferida en ARCA, junto con protección de montos en el auto-guardado de borradores ante lecturas accidentales de códigos de barras."
        },
        ["10.26.1105.2"] = new[]
        {
            "Ofertas Flash y Cuenta Regresiva en Vivo: configuración directa desde la ficha de Productos y Promociones Comerciales con botones rápidos de vigencia (6 hs, 12 hs, 1 día, 3 días, 1 y 2 semanas), incorporación automática de promociones en sus últimas 24 horas y reloj individual por artículo en la Tienda Online.",
            "Experiencia Comercial y Conversión en Tienda Online: barra superior de anuncios rotativos, indicador visual de últimas unidades disponibles, carrito lateral con barra de progreso hacia envío bonificado y sugerencias de compra complementaria, calculadora de envío por código postal en la ficha de producto y sección de Preguntas Frecuentes en portada.",
            "Diseño Móvil Adaptativo y Vista Previa en Panel de Tienda: maquetación optimizada para celulares en portada, catálogo, historias promocionales, beneficios y sucursales, junto con selector de vista previa Escritorio / Celular para administradores."
        },
        ["10.26.1105.3"] = new[]
        {
            "Optimización de Velocidad en Punto de Venta, Catálogos e Importadores: aceleración integral en la lectura y guardado de comprobantes, carga masiva de artículos, visor de diferencias de auditoría y sincronización en segundo plano.",
            "Protección y Enmascaramiento de Identificadores de Terminal: resguardo automático de códigos de hardware de cajas registradoras, terminales PosNet y espacios de trabajo en los registros operativos del sistema.",
            "Memoria Caché de Alta Eficiencia Multi-Empresa: recuperación ágil de catálogos, listas de precios y configuraciones operativas sin sobrecarga de memoria en sesiones prolongadas."
        },
        ["10.26.1105.4"] = new[]
        {
            "Imputación de Cobros en Cuenta Corriente de Clientes: registro y aplicación directa de cobros parciales o totales sobre comprobantes pendientes con trazabilidad inmediata de saldos.",
            "Sincronización Coordinada de Actualizaciones Operativas: inicialización ordenada y sin colisiones durante el arranque simultáneo de servicios multi-empresa."
        },
        ["10.26.1106.1"] = new[]
        {
            "Sub-dependencia y Anexo de Razón Social en Facturación: nuevo campo opcional en el Punto de Venta para especificar escuelas, reparticiones o dependencias sobre un mismo CUIT maestro sin alterar el padrón de clientes.",
            "Impresión Exacta en Comprobantes PDF y Tickets Térmicos: visualización automática de la razón social combinada con su sub-dependencia en facturas A4, previsualizaciones y tickets térmicos de 80mm/58mm con ajuste inteligente de líneas.",
            "Conservación Histórica en Reimpresiones y Notas de Crédito: resguardo del nombre exacto emitido en cada comprobante para futuras consultas, reimpresiones y devoluciones asociadas."
        },
        ["10.26.1107.1"] = new[]
        {
            "Protección y Confirmación de Márgenes al Cambiar Categoría o Marca: al asignar o cambiar la categoría o marca de un producto que ya posee un margen de ganancia propio, el sistema consulta si se desea reemplazar por el margen sugerido o conservar su rentabilidad y precio actuales.",
            "Gestión de Productos Asociados y Redondeo en Categorías y Marcas: nueva pestaña 'Productos Asociados' en la edición de Categorías y Marcas para visualizar costos, IVA, márgenes y precios finales, aplicar el margen por defecto de forma masiva o selectiva y redondear precios grupal o individualmente ($10, $50, $100, $500, $1.000), junto con pestaña dedicada para Imágenes e Iconos en Categorías.",
            "Ordenamiento en Historial de Precios y Formato Unificado de Productos: ordenamiento interactivo por columnas en las pantallas de Historial de Precios y visualización estandarizada de nombre y código de artículo en una misma columna en catálogos, reportes y buscadores."
        },
        ["10.26.1108.1"] = new[]
        {
            "Preservación de Precio de Venta al Coincidir el Margen: al aplicar el margen de Categoría o Marca sobre los productos asociados, aquellos artículos que ya contaban con el mismo porcentaje de margen conservan intacto su precio final de venta sin recalcularse.",
            "Cálculo Inverso Automático de Costos desde Precio de Venta: cuando un producto posee Precio de Venta e IVA pero aún no tiene costos registrados ($0), al ingresar o aplicar un margen de ganancia se calculan automáticamente su Costo con IVA y su Costo sin IVA preservando el precio de venta.",
            "Paginación Server-Side, Buscador y Trazabilidad de Historial en Categorías y Marcas: las pestañas de Productos Asociados en Categorías y Marcas ahora muestran el total real del catálogo sin límite de 500 registros, incorporan paginación de 100 filas por página, filtro de búsqueda instantáneo por nombre/código/código de barras, ventanas modales ampliadas y registro automático en el Historial de Precios ante cada cambio."
        },
        ["10.26.1108.2"] = new[]
        {
            "Auditoría y Unificación Segura de Productos Duplicados: nueva pestaña 'Auditoría de Duplicados' en Depuración Masiva de Productos para detectar duplicidades por Código de Barras, Nombre Exacto o Nombre Similar Normalizado, con edición rápida en línea, exportación de relevamiento en PDF / Excel (.xls) y unificación automática de historial de ventas, compras, presupuestos y stock eliminando físicamente los duplicados restantes.",
            "Validación Inteligente de Duplicados en Alta y Edición de Productos: bloqueo preventivo al 100% ante códigos de barras repetidos e intuición en vivo al escribir el nombre del artículo para alertar sobre productos similares existentes en el catálogo antes de guardar.",
            "Sugerencia Automática de Categoría y Marca y Reordenamiento de Ficha: motor local de intuición que infiere automáticamente la Categoría y la Marca según el nombre del producto y los proveedores seleccionados, junto con una distribución alineada de campos en la tarjeta de Información General."
        },
        ["10.26.1108.3"] = new[]
        {
            "Contador Ordenable de Productos Asociados en Categorías y Marcas: nueva columna 'Productos Asociados' en los listados principales de Categorías y Marcas con indicador visual y ordenamiento directo para identificar rápidamente categorías o marcas sin artículos asociados (0) y facilitar su depuración.",
            "Alineación de Encabezados y Precio Final en Dos Renglones en Productos Asociados: ampliación del modal de edición de Categorías y Marcas a 1240px con encabezados de costos y márgenes en un único renglón y presentación uniforme del Precio Final en dos líneas (importe arriba alineado a la derecha e iconos de redondeo debajo)."
        },
        ["10.26.1108.4"] = new[]
        {
            "Checkout Web y Conciliación de Pagos en ERP Desk: preferencia de comprobante fiscal (Consumidor Final, Factura A, Monotributo) en el checkout de la Tienda Online, copiado en 1 clic de CBU/Alias, carga interactiva de número de comprobante u operación bancaria por el comprador, redirección automática a Mercado Pago y pre-carga automática del medio de pago, referencia de operación y descuento por transferencia al facturar el pedido en el POS de ERP Desk.",
            "Sello Oficial QR Data Fiscal ARCA (F. 960/D) en Tienda Online: incorporación del sello oficial Data Fiscal ARCA en el pie de página de la tienda con enlace verificable configurable desde el Panel de Administración.",
            "Catálogo Limpio y Resolución Instantánea de Tiendas Online: ocultamiento automático de categorías y marcas sin artículos publicados en las vistas públicas de la tienda (conservándolas disponibles en el panel de administración) y resolución normalizada de dominios/subdominios personalizados sin demora de caché al habilitar nuevas tiendas."
        },
        ["10.26.1108.5"] = new[]
        {
            "Cálculo Exacto de Descuento por Transferencia Bancaria en Carrito y Checkout: cuando el comercio configura 0% de descuento por transferencia bancaria (o deshabilita el medio de pago), el Carrito de Compras y el Checkout ya no aplican porcentajes por defecto ni muestran etiquetas de descuento inexistentes."
        },
        ["10.26.1111.1"] = new[]
        {
            "Gestión Integral de Compras y Borradores Automáticos: autoguardado inteligente de borradores por sesión al cargar cualquier dato en comprobantes de compra, integración con el Centro de Borradores superior (F9/F10) y confirmación segura al cancelar para no perder el trabajo en curso.",
            "Liquidación Fiscal Exacta en Compras: discriminación de IVA y precarga de costo neto en comprobantes Clase A (conforme RG 5762) actualizando el costo con IVA en el catálogo; en comprobantes sin IVA (Otros, Factura C y Factura B) el subtotal pasa directo como total a pagar sin calcular IVA ni duplicar importes exentos.",
            "Buscador Estándar de Artículos con Prioridad por SKU y Lector QR: nuevo selector ágil con búsqueda directa por código/SKU o nombre, botón QR 'Barra' para activar lectura de códigos EAN bajo demanda, atajo F4 y autoselección completa al pasar por cantidad y costos con Tab o Enter.",
            "Cuenta Corriente de Proveedores y Libro Mayor Histórico: rediseño profesional con indicadores KPI de gastos, pagos y deuda, filtros por rango de fechas, tipo de movimiento y estado de pago, visualización de compras saldadas e imputaciones exactas al editar órdenes de pago.",
            "Métricas y Totalizadores en Gestión de Compras: panel con gastos totales netos de notas de crédito, importe cancelado, deuda pendiente y cantidad de comprobantes vigentes en el período filtrado, con filtro exclusivo por proveedor y búsqueda por número de comprobante.",
            "Centralización de Promociones y Trazabilidad de Lotes: las ofertas flash y promociones se gestionan exclusivamente desde Promociones con nuevo diseño unificado de tarjetas de switch; sincronización automática de lotes creados en compras con el Detalle de Vencimientos."
        },
        ["10.26.1112.1"] = new[]
        {
            "Renovación Fluida de Sesión y Verificación en Dos Pasos (2FA): renovación automática de sesión activa sin interrupciones de acceso por empresa y exigencia estricta del segundo factor de seguridad (2FA) al iniciar sesión.",
            "Resiliencia en Facturación Electrónica ARCA y Contingencia POS: recuperación automática ante microcortes de conectividad en los procesos de autorización diferida de comprobantes y colas de contingencia fiscal.",
            "Privacidad Operativa y Resguardo de Almacenamiento: enmascaramiento de identificadores internos en reportes diarios de actividad y validación reforzada de rutas en almacenamiento corporativo.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk v10.26.1112.1 respaldado por API v10.26.1112.1."
        },
        ["10.26.1112.2"] = new[]
        {
            "Consistencia Visual en Modo Claro y Modo Oscuro: unificación de estilos corporativos en buscadores, grillas de datos, tarjetas y diálogos para garantizar contraste y legibilidad uniforme en toda la aplicación.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk v10.26.1112.2 respaldado por API v10.26.1112.1."
        },
        ["10.26.1112.3"] = new[]
        {
            "Protección contra Pedidos Duplicados en Tienda Online: resguardo integral en el cierre de compra frente a dobles clics rápidos, microcortes de conectividad o reintentos de página, garantizando la generación de un único pedido y el uso único de cupones de descuento, con actualización automática si el comprador modifica productos, entrega o medio de pago.",
            "Continuidad Segura en Mercado Pago y Comprobantes de Transferencia: conservación consistente del enlace de pago ante reconexiones y registro sin duplicaciones al informar comprobantes de transferencia bancaria desde la confirmación de compra o el detalle del pedido.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1112.3 respaldados por API v10.26.1112.3."
        },
        ["10.26.1113.1"] = new[]
        {
            "Suite de 12 Reportes Empresariales: incorporación integral de reportes ejecutivos y analíticos — incluyendo Proyección de Stock y Matriz ABC, Estado de Resultados (P&L) y Cash Flow, Cuentas por Cobrar y Pagar, Productos y Valorización de Stock, Ventas, Compras, Rentabilidad y Auditoría — con exportación directa a PDF y Excel.",
            "Configuración de Reportes Programados: ampliación del catálogo de tipos de reportes disponibles, programación automática completa por frecuencia, horario y destinatarios, y edición integral de programaciones existentes.",
            "Productos, Valorización y Variación de Precios: filtros optimizados, columna de producto ajustada para visualizar claramente nombres y códigos, y gráfico de evolución de precios perfeccionado para reflejar el valor inicial junto a cada variación registrada.",
            "Estética Ejecutiva Unificada: rediseño profesional de las barras de pestañas, filtros y espaciado entre encabezados y grillas en todos los tableros analíticos para una lectura más limpia y consistente.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk v10.26.1113.1 respaldado por API v10.26.1113.1."
        },
        ["10.26.1117.1"] = new[]
        {
            "Seguridad Corporativa y Autenticación Centralizada: gestión unificada de acceso, sesiones, licencias de dispositivos y roles, con indicadores de versión activa en pantalla de inicio de sesión y barra superior.",
            "Tienda Online (Store): corrección de filtros rápidos Flash Sale y Destacados con chips activos removibles, y resolución flexible de subdominios y dominios personalizados.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1117.1 respaldados por API v10.26.1117.1."
        },
        ["10.26.1117.2"] = new[]
        {
            "Tienda Online (Store): autenticación estable en portal y administración, visualización precisa de indicadores KPI y nuevo flujo de recuperación de contraseña en línea con enlace seguro o código numérico por correo.",
            "Facturación Electrónica ARCA y Comprobantes: resguardo consistente de certificados digitales fiscales y carga confiable de logotipos de empresa tanto en vista previa como al consultar comprobantes emitidos.",
            "Integración Mercado Pago y Diagnóstico: corrección de accesos en la vinculación con Mercado Pago desde la nube, lectura unificada en Proveedores y diagnóstico unificado del Estado del Sistema.",
            "Syrilix ERP Desk: inicios de sesión y consultas más ágiles, recuperación de contraseña nativa por código OTP de 6 dígitos y manejo resiliente de conectividad ante microcortes de red.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1117.2 respaldados por API v10.26.1117.2."
        },
        ["10.26.1118.1"] = new[]
        {
            "Facturación Electrónica ARCA y Estado del Sistema: detección precisa de certificados digitales activos y conexión WSAA/WSFE en el panel de salud y en Integración ARCA (AFIP), evitando alertas de desconexión cuando el padrón de puntos de venta responde sin registros.",
            "Integración con Mercado Pago: lectura directa y priorizada de credenciales desde cuentas activas y predeterminadas tanto para cobros QR en sucursal como para Tienda Online.",
            "Conectividad y Arranque en Syrilix ERP Desk: comunicación interna de baja latencia entre servicios del servidor y carga inicial limpia previo al inicio de sesión.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1118.1 respaldados por API v10.26.1118.1."
        },
        ["10.26.1118.2"] = new[]
        {
            "Monitoreo de Salud del Servicio y Empresas: verificación limpia de disponibilidad del servidor sin consultas innecesarias de empresa en comprobaciones de infraestructura.",
            "Seguridad y Credenciales de Pasarelas de Pago: validación unificada de credenciales cifradas para integraciones activas de Mercado Pago.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk v10.26.1118.2 respaldado por API v10.26.1118.2."
        },
        ["10.26.1119.1"] = new[]
        {
            "Pagos Online y Notificaciones de Mercado Pago: procesamiento aislado y más confiable de avisos de cobro de Mercado Pago y terminales PosNet por cada empresa.",
            "Reportes Programados y Catálogos Corporativos: envío automático centralizado de reportes programados, consultas más ágiles de datos de empresa y catálogos, y sincronización directa del contacto de Tienda Online.",
            "Acceso, Notificaciones e Importaciones: visualización pública unificada del nombre de empresa en inicio de sesión, validación segura del espacio de trabajo y gestión centralizada de notificaciones e historial de importaciones.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1119.1 respaldados por API v10.26.1119.1."
        },
        ["10.26.1119.2"] = new[]
        {
            "Optimización del Cliente de Escritorio y Plataforma Compartida: aplicación más liviana con menor huella de memoria, importador masivo desacoplado y tiempos de inicio y respuesta mejorados en ERP Desk y Tienda Online.",
            "Seguridad y Validación de Pagos: verificación unificada de firmas de webhooks de Mercado Pago y sincronización con el ecosistema corporativo.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1119.2 respaldados por API v10.26.1119.2."
        },
        ["10.26.1119.3"] = new[]
        {
            "Edición Instantánea de Productos en Syrilix ERP Desk: precarga simultánea de datos generales, categoría, marca, unidad, imágenes e historial de precios antes de abrir el formulario, junto con caché de catálogos de sesión para eliminar el retraso inicial al editar productos.",
            "Mensajes y Validaciones Unificados en Español: estandarización integral en español de los avisos de validación, conectividad, facturación electrónica ARCA y cobros con Mercado Pago.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1119.3 respaldados por API v10.26.1119.3."
        },
        ["10.26.1119.4"] = new[]
        {
            "Seguridad en Accesos y Límites de Solicitudes: protección frente a exceso de solicitudes en endpoints públicos con avisos estandarizados en español.",
            "Integridad del Maestro de Clientes: preservación unificada del catálogo central de clientes y vistas comerciales entre módulos.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1119.4 respaldados por API v10.26.1119.4."
        },
        ["10.26.1119.5"] = new[]
        {
            "Desbloqueo Continuo de Sesión en Escritorio: validación de contraseña en pantalla de bloqueo con renovación transparente de sesión en segundo plano, evitando cierres o expiraciones inesperadas tras períodos de inactividad.",
            "Estabilidad de Interfaz y Conectividad en Segundo Plano: sincronización segura del estado de red, usuario y empresa sobre el hilo principal de interfaz en Syrilix ERP Desk.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk v10.26.1119.5 respaldado por API v10.26.1119.5."
        },
        ["10.26.1120.1"] = new[]
        {
            "Experiencia de Mensajes Unificada en Español (es-AR): estandarización integral de avisos emergentes, cuadros de confirmación y validaciones de formularios en ventas, compras, inventario, caja, clientes, proveedores y Tienda Online.",
            "Claridad en Validaciones y Respuestas del Sistema: mensajes consistentes y descriptivos ante errores de validación, sesión o conectividad en toda la operación diaria.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk y Tienda Online v10.26.1120.1 respaldados por API v10.26.1120.1."
        },
        ["10.26.1120.2"] = new[]
        {
            "Mi Perfil Unificado con Dispositivos Vinculados: nueva grilla de dispositivos vinculados en la pestaña 'Mis Sesiones' para consultar equipos autorizados y desactivar accesos.",
            "Novedades de la Versión en Menú de Usuario: acceso directo desde el menú superior de perfil para consultar las mejoras de cada actualización.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk v10.26.1120.2 respaldado por API v10.26.1120.1."
        },
        ["10.26.1120.3"] = new[]
        {
            "Gestión Unificada de Usuarios y Roles: nuevo listado de Usuarios con estado 2FA, fecha de alta, desactivación rápida y restablecimiento de contraseña, y Roles con lápiz de edición.",
            "Mi Perfil y Cierre de Sesión: selector de Idioma & Región, grillas con scroll fijo en sesiones/dispositivos y cierre de sesión limpio sin avisos falsos.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk v10.26.1120.3 respaldado por API v10.26.1120.1."
        },
        ["10.26.1121.1"] = new[]
        {
            "Seguridad y Aislamiento Reforzados: mayor protección en sesiones activas, validación de permisos en cada módulo, resguardo cifrado de credenciales de empresa e integraciones y aislamiento estricto de archivos y respaldos por organización.",
            "Facturación Electrónica ARCA y Stock Confiables: numeración correlativa y código QR fiscal protegidos ante emisiones simultáneas, actualización atómica de inventario y verificación segura de estados en órdenes de producción y transferencias.",
            "Tienda Online y Avisos Unificados: protección estricta de identidad de clientes en compras web, notificaciones y diálogos en español (es-AR) y mejora visual adaptativa en modo claro y oscuro.",
            "Compatibilidad de Versión: cliente de escritorio Syrilix ERP Desk v10.26.1121.1 respaldado por API v10.26.1121.1."
        }
    };
    #endregion

    #region Mapeo por Aplicación (Tenant, CRM, Community, Admin, CM, Sentinel)
    /// <summary>
    /// Per-application notes. The outer key is the scope name compared ignoring case, so "crm",
    /// "Crm" and "CRM" reach the same registry. The inner dictionaries also ignore case, although
    /// version keys are only digits and dots. Some entries alias core arrays through
    /// ReleaseNotes["..."]. That indexer throws KeyNotFoundException if the version is removed from
    /// the core table, which fails the type initializer and makes every later use of the class
    /// throw TypeInitializationException. Other entries carry scope-specific text even where the
    /// core table has the same version; Tenant "10.26.1028.1" differs from the core entry. There is
    /// no "ERP" key.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<string, string[]>> ScopedReleaseNotes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Tenant"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["10.26.1016.1"] = ReleaseNotes["10.26.1016.1"],
            ["10.26.1017.1"] = ReleaseNotes["10.26.1017.1"],
            ["10.26.1028.1"] = new[]
            {
                "Administración Contextual de Planes y Suscripciones: formularios de planes y clientes con límites, tarifas de excedentes y selección de módulos filtrados dinámicamente según la aplicación contratada.",
                "Ampliaciones de Cupo y Módulos Adicionales a Medida: soporte para contratar razones sociales extra, depósitos adicionales, usuarios o módulos funcionales individuales sobre el plan actual.",
                "Estabilidad en Catálogo de Aplicaciones y Gestión de Cuenta: visualización fluida del catálogo global de aplicaciones SaaS y actualización segura de credenciales de acceso."
            },
            ["10.26.1028.2"] = new[]
            {
                "Ampliaciones de Cupo y Módulos Adicionales a Medida: soporte para contratar razones sociales extra, depósitos adicionales, usuarios o módulos funcionales individuales sobre el plan actual sin necesidad de migrar de plan completo.",
                "Administración Contextual de Planes y Suscripciones: formularios de planes y clientes con límites, tarifas de excedentes y selección de módulos filtrados dinámicamente según la aplicación contratada."
            },
            ["10.26.1031.1"] = new[]
            {
                "Verificación en Dos Pasos (2FA) y Recuperación de Cuenta Reforzadas: validación de desafíos de segundo factor con protección automática contra intentos repetidos y control de dominios autorizados en enlaces de restablecimiento de contraseña.",
                "Control Granular de Permisos y Protección de Credenciales: verificación activa de permisos por módulo y acción en todas las operaciones administrativas, junto con enmascaramiento seguro de claves de pasarelas de pago y correo electrónico.",
                "Resguardo Seguro de Copias de Seguridad y Contratos: aislamiento estricto por cliente en facturación, contratos y almacenamiento de archivos, con validaciones reforzadas en descarga y restauración de respaldos.",
                "Cambio Obligatorio de Contraseña Temporal: hasta actualizar la clave asignada solo se habilita la pantalla de cambio de contraseña, liberando el acceso automáticamente al completarlo, junto con verificación real del formato de fotos de perfil."
            },
            ["10.26.1103.1"] = new[]
            {
                "Protección Contra Intentos Fallidos de Acceso: bloqueo automático temporal de 15 minutos al alcanzar 5 intentos fallidos consecutivos de inicio de sesión, manteniendo un mensaje unificado y seguro ('Credenciales inválidas.').",
                "Sincronización Multi-Aplicación de Suscripciones y Módulos Activos: resolución resiliente del estado de suscripción y módulos habilitados para todas las aplicaciones vinculadas a cada organización.",
                "Aislamiento Estricto de Permisos Administrativos: validación integral de roles y permisos de administración global sin depender de cuentas o identificadores predefinidos."
            },
            ["10.26.1104.1"] = new[]
            {
                "Aislamiento Directo por Espacio de Trabajo: administración de cuentas y respaldos de base de datos operando exclusivamente sobre los esquemas de cada organización.",
                "Respaldos de Plataforma Focalizados: generación predeterminada de copias de seguridad sobre el catálogo central de administración cuando no se especifican esquemas particulares."
            },
            ["10.26.1105.1"] = new[]
            {
                "Agilidad en Panel de Suscripciones y Términos Legales: respuesta acelerada en la previsualización y edición de contratos comerciales, planes tarifarios y estados de cuenta de organizaciones.",
                "Auditoría Protegida de Plataforma: resguardo automático de credenciales e información sensible en el historial de eventos administrativos."
            },
            ["10.26.1112.1"] = new[]
            {
                "Unificación de Cuentas de Punto Comunidad con Organizaciones Existentes: vinculación y consolidación administrativa de comercios registrados en Punto Comunidad hacia organizaciones con plan ERP o CRM activo, preservando usuarios, membresías e historial comercial bajo un único cliente maestro.",
                "Almacenamiento Cloud Corporativo (BYOK): configuración de proveedores propios en la nube (Amazon S3, Cloudflare R2, MinIO, Google Drive y almacenamiento dedicado) con verificación de conexión en vivo y resguardo enmascarado de claves secretas.",
                "Centro Integral de Copias de Seguridad de Base de Datos: generación y descarga local inmediata (.tar), sincronización e historial en nube corporativa (BYOK), restauración asistida y selección de alcance sobre el esquema maestro o esquemas de clientes con validación de permisos por rol.",
                "Simplificación del Menú de Usuario y Estabilidad de Inicio: remoción del selector redundante de espacio de trabajo en la barra superior del portal administrativo, reconexión automática en arranque y compatibilidad Tenant Web v10.26.1112.1 (API v10.26.1112.1)."
            },
            ["10.26.1112.2"] = new[]
            {
                "Corrección Integral de Modo Claro (Light Mode): contraste y legibilidad corregidos en grillas de datos, cabeceras de tablas, buscadores, paneles de filtros, estados vacíos y paneles laterales de detalles en todas las pantallas.",
                "Compatibilidad de Versión: Tenant Web v10.26.1112.2 (API v10.26.1112.1)."
            },
            ["10.26.1113.1"] = new[]
            {
                "Centro de Ayuda y Documentación Interactiva: visualización completa y formateada de todas las guías operativas, incorporación de los manuales de Planes de Suscripción y Seguridad y 2FA en el menú lateral, y tipografía adaptada a Modo Claro y Modo Oscuro.",
                "Compatibilidad de Versión: Tenant Web v10.26.1113.1 (API v10.26.1112.1)."
            },
            ["10.26.1117.1"] = new[]
            {
                "Resolución Inteligente de Tiendas y Dominios Personalizados: soporte unificado para enlaces de tienda con o sin guiones y dominios propios, asegurando acceso directo sin interrupciones al catálogo online.",
                "Gestión Reforzada de Seguridad y Canales: optimización de políticas de seguridad corporativas, reportes programados y limpieza de configuraciones en desuso en el portal de administración de organizaciones.",
                "Trazabilidad de Versiones en Inicio de Sesión y Cabecera: visualización clara de las versiones activas de plataforma en la pantalla de ingreso y barra superior (Tenant Web v10.26.1117.1 / API v10.26.1117.1)."
            },
            ["10.26.1119.1"] = new[]
            {
                "Sincronización de Plataforma y Estabilidad General: actualización operativa y alineación integral con los servicios compartidos de autenticación, catálogos corporativos y administración de organizaciones.",
                "Compatibilidad de Versión: Tenant Web v10.26.1119.1 respaldado por API v10.26.1119.1."
            },
            ["10.26.1119.2"] = new[]
            {
                "Soporte Integral de Syrilix Sentinel: habilitación en plantillas de términos legales, matriz consolidada de contratos, planes con adicionales, accesos multi-aplicación e indicadores visuales del panel de clientes.",
                "Aprovisionamiento Estricto por Plan Contratado: los espacios de CM y Sentinel se aprovisionan únicamente cuando el cliente contrata esos planes.",
                "Compatibilidad de Versión: Tenant Web v10.26.1119.2 respaldado por API v10.26.1119.2."
            },
            ["10.26.1119.3"] = new[]
            {
                "Mensajes y Validaciones Unificados en Español: estandarización en español de las respuestas de acceso, permisos, gestión de usuarios, auditoría y conectividad en el portal administrativo.",
                "Compatibilidad de Versión: Tenant Web v10.26.1119.3 respaldado por API v10.26.1119.3."
            },
            ["10.26.1119.4"] = new[]
            {
                "Aprovisionamiento Estricto por Módulo: asignación precisa del alcance funcional en los roles iniciales creados al dar de alta cada espacio de trabajo.",
                "Continuidad de Sesión y Auditoría Protegida: persistencia estable de claves de sesión web en contenedor y resguardo enmascarado de credenciales en auditoría.",
                "Compatibilidad de Versión: Tenant Web v10.26.1119.4 respaldado por API v10.26.1119.4."
            },
            ["10.26.1119.5"] = new[]
            {
                "Inicio de Sesión y Cabecera Optimizados: eliminación del indicador de conectividad de servicios externos no utilizados en la consola de Tenant.",
                "Registros Operativos Más Limpios: supresión de advertencias de infraestructura en arranque para mantener el historial de logs enfocado en eventos relevantes.",
                "Compatibilidad de Versión: Tenant Web v10.26.1119.5 respaldado por API v10.26.1119.5."
            },
            ["10.26.1120.1"] = new[]
            {
                "Mensajes y Validaciones Unificados en Español (es-AR): estandarización de notificaciones emergentes, diálogos de confirmación y validaciones de formularios en organizaciones, planes, contratos, usuarios, roles y respaldos.",
                "Compatibilidad de Versión: Tenant Web v10.26.1120.1 respaldado por API v10.26.1120.1."
            },
            ["10.26.1121.1"] = new[]
            {
                "Seguridad y Aislamiento Multi-Organización: control estricto de roles y permisos sin escalación de privilegios, resguardo cifrado de credenciales de pasarelas de pago y aislamiento seguro de almacenamiento y descargas.",
                "Estabilidad y Privacidad de Plataforma: manejo seguro de respuestas del servidor sin exponer detalles técnicos internos, actualización visual adaptativa en modo claro/oscuro y operaciones transaccionales consistentes.",
                "Compatibilidad de Versión: Tenant Web v10.26.1121.1 respaldado por API v10.26.1121.1."
            }
        },
        ["CRM"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["10.26.1020.4"] = new[]
            {
                "Gestión Comercial y Pipeline B2B: optimización integral de prospectos Pre-Venta, tableros de oportunidades y seguimiento comercial omnicanal.",
                "Reportes Programados y Automatizaciones: acceso fluido a la programación automática de envíos e indicadores ejecutivos de gestión.",
                "Simplificación de Ficha de Clientes y Empresa: experiencia enfocada 100% en gestión comercial, relacionamiento B2B y comunicación multicanal."
            },
            ["10.26.1031.1"] = new[]
            {
                "Seguridad de Acceso, Permisos por Rol y 2FA: verificación activa de permisos por módulo y acción en ventas, órdenes de trabajo, pre-venta y catálogos, junto con desafíos 2FA protegidos contra intentos repetidos.",
                "Comunicaciones en Tiempo Real e Integraciones Protegidas: aislamiento estricto por empresa en canales de Chat Interno y WhatsApp, validación segura en vinculación con Google y protección de conexiones hacia proveedores de IA.",
                "Resguardo de Credenciales y Archivos Corporativos: enmascaramiento de claves privadas en la ficha de empresa, aislamiento multi-empresa en almacenamiento de documentos y validaciones reforzadas en copias de seguridad.",
                "Cambio Obligatorio de Contraseña Temporal: hasta actualizar la clave asignada solo se habilita la pantalla de cambio de contraseña, liberando el acceso automáticamente al completarlo.",
                "Dispositivos Activos Confiables: la pantalla de sesiones muestra solo los dispositivos reales del usuario y cada usuario puede cerrar únicamente sus propias sesiones, con verificación real del formato de fotos de perfil y logotipo de empresa.",
                "Saneamiento de Respuestas del Servidor: mensajes de error estandarizados y seguros protegiendo la infraestructura interna del sistema."
            },
            ["10.26.1103.1"] = new[]
            {
                "Seguridad Unificada de Inicio de Sesión y Bloqueo Temporal: mensaje de error estandarizado ('Credenciales inválidas.') ante cualquier fallo de credenciales o espacio de trabajo, con bloqueo preventivo de 15 minutos tras 5 intentos fallidos consecutivos.",
                "Visibilidad Completa de Módulos y Permisos Administrativos: sincronización resiliente de módulos contratados y evaluación integral de permisos para garantizar el acceso a todas las pantallas comerciales, catálogos y administración autorizadas.",
                "Estabilidad de Sesión en Navegador: optimización del manejo de almacenamiento de sesión durante la carga inicial del portal web."
            },
            ["10.26.1104.1"] = new[]
            {
                "Resolución Confiable de Empresa Activa: obtención directa de los datos institucionales de la organización activa en consultas generales y notificaciones comerciales.",
                "Aislamiento Multi-Empresa Estricto: ejecución de consultas comerciales y registros de auditoría circunscripta exclusivamente al espacio de trabajo de cada empresa."
            },
            ["10.26.1105.1"] = new[]
            {
                "Fluidez en Fichas Comerciales, Proyectos e Inventario Inmobiliario: carga y actualización optimizada de propiedades, emprendimientos, importación dinámica de carteras y asistente comercial inteligente.",
                "Resguardo de Datos Sensibles en Auditoría: enmascaramiento automático de claves y tokens de integración en los registros de actividad comercial."
            },
            ["10.26.1105.2"] = new[]
            {
                "Resguardo de Credenciales en Políticas de Correo y Mensajería: verificación estricta de permisos administrativos y enmascaramiento permanente de contraseñas de correo y claves de WhatsApp con preservación automática al actualizar configuraciones.",
                "Estabilidad en Consultas de Operaciones Comerciales: visualización y consulta consistente de comprobantes comerciales y vencimientos asociados en todos los espacios de trabajo."
            },
            ["10.26.1112.1"] = new[]
            {
                "Continuidad Operativa y Reconexión Automática en Inicio: inicialización tolerante a demoras transitorias de conexión con la base de datos y sincronización coordinada sin bloqueos durante el arranque del servicio.",
                "Privacidad Reforzada en Registros de Actividad: enmascaramiento estricto de identificadores internos de espacios de trabajo en la trazabilidad operativa del sistema.",
                "Compatibilidad de Versión: CRM Web v10.26.1112.1 respaldado por API v10.26.1112.1."
            },
            ["10.26.1112.2"] = new[]
            {
                "Consistencia Visual en Modo Claro y Modo Oscuro: unificación de estilos en grillas de datos, buscadores y diálogos para garantizar una apariencia uniforme y legible en ambos temas.",
                "Compatibilidad de Versión: CRM Web v10.26.1112.2 respaldado por API v10.26.1112.1."
            },
            ["10.26.1113.1"] = new[]
            {
                "Centro de Ayuda y Manuales Operativos: visualización completa de todas las guías interactivas de usuario con formato enriquecido en Modo Claro y Modo Oscuro, buscador instantáneo de temas en vivo e incorporación de las guías de Agenda y Visitas e Importación de Datos.",
                "Compatibilidad de Versión: CRM Web v10.26.1113.1 respaldado por API v10.26.1112.1."
            },
            ["10.26.1117.1"] = new[]
            {
                "Seguridad Unificada y Trazabilidad de Versiones: integración con el sistema centralizado de autenticación, roles y sesiones, junto con visualización activa de versiones en inicio de sesión y barra superior.",
                "Reportes Programados y Envío Automático: nueva gestión integral de reportes programados por frecuencia, horario y destinatarios desde CRM Web y Blazor.",
                "Limpieza y Estandarización Corporativa: remoción de configuraciones heredadas en desuso y estandarización de enlaces y correos salientes bajo portal-corporativo.example (CRM Web v10.26.1117.1 / API v10.26.1117.1)."
            },
            ["10.26.1117.2"] = new[]
            {
                "Recuperación de Contraseña en CRM Web: generación de enlaces de restablecimiento dirigidos al dominio público configurado para CRM, eliminando dependencias heredadas.",
                "Estandarización de Conectividad Web: unificación de la configuración de orígenes permitidos y dirección pública del portal CRM Web para garantizar la comunicación segura con la API.",
                "Compatibilidad de Versión: CRM Web v10.26.1117.2 respaldado por API v10.26.1117.2."
            },
            ["10.26.1119.1"] = new[]
            {
                "Numeración Unificada de Productos y Comprobantes: consolidación centralizada de contadores de secuencia garantizando numeración correlativa sin colisiones entre módulos.",
                "Notificaciones, Archivos e Historial de Importaciones: gestión centralizada de avisos, almacenamiento corporativo en la nube e historial de importaciones masivas, con consultas más ágiles en gestión comercial y reportes.",
                "Compatibilidad de Versión: CRM Web y Blazor v10.26.1119.1 respaldados por API v10.26.1119.1."
            },
            ["10.26.1119.2"] = new[]
            {
                "Optimización de Plataforma y Módulos Cloud/Importación: servicios web y móvil más ágiles mediante la modularización del almacenamiento en la nube corporativo y el asistente de importación masiva.",
                "Compatibilidad de Versión: CRM Web y Blazor v10.26.1119.2 respaldados por API v10.26.1119.2."
            },
            ["10.26.1119.3"] = new[]
            {
                "Edición Ágil de Productos en Syrilix CRM: precarga en paralelo de catálogos y datos del producto antes de abrir el diálogo de edición, eliminando el retraso visual inicial.",
                "Mensajes Operativos Estandarizados en Español: unificación integral en español de los avisos de validación, sesión y conectividad en todo el módulo comercial.",
                "Compatibilidad de Versión: CRM Web y Blazor v10.26.1119.3 respaldados por API v10.26.1119.3."
            },
            ["10.26.1119.4"] = new[]
            {
                "Resguardo Criptográfico en Integraciones Comerciales: cifrado automático de claves y secretos de webhooks al almacenar o actualizar configuraciones.",
                "Estabilidad de Sesión Web y Catálogos: persistencia confiable de sesiones web en contenedor y saneamiento estructural de tablas comerciales.",
                "Compatibilidad de Versión: CRM Web y Blazor v10.26.1119.4 respaldados por API v10.26.1119.4."
            },
            ["10.26.1120.1"] = new[]
            {
                "Mensajes y Validaciones Unificados en Español (es-AR): unificación de avisos emergentes, diálogos de confirmación y validaciones en oportunidades, clientes, agenda, propiedades, mensajería y configuraciones de CRM Web y Blazor.",
                "Compatibilidad de Versión: CRM Web y Blazor v10.26.1120.1 respaldados por API v10.26.1120.1."
            },
            ["10.26.1120.2"] = new[]
            {
                "Mi Perfil Unificado: estandarización de las 5 pestañas base (Datos Personales, Seguridad & Sesión con configuración completa de 2FA, Actividad & Operación, Roles & Permisos y Mis Sesiones con Dispositivos Vinculados), manteniendo Notificaciones & Correo.",
                "Novedades de la Versión en Menú de Usuario: acceso directo desde el menú de usuario para consultar el detalle de cambios de la versión.",
                "Compatibilidad de Versión: CRM Web v10.26.1120.2 respaldado por API v10.26.1120.1."
            },
            ["10.26.1120.3"] = new[]
            {
                "Estabilidad Integral y Kanban: corrección de autenticación en Almacenamiento Cloud, Reportes Programados y Catálogos, restauración de marcos en tarjetas Kanban y conversión fluida de Prospectos (Leads) a Clientes.",
                "Usuarios, Roles y Mi Perfil: nueva grilla unificada de Usuarios con desactivación rápida y restablecimiento de contraseña, selector de Idioma & Región, scroll en grillas de sesiones y cierre de sesión limpio.",
                "Compatibilidad de Versión: CRM Web v10.26.1120.3 respaldado por API v10.26.1120.3."
            },
            ["10.26.1121.1"] = new[]
            {
                "Seguridad en Campañas, Respaldos e Integraciones: persistencia confiable al actualizar campañas, aislamiento estricto de copias de seguridad por organización, protección de contraseñas y claves de IA/correo, y verificación reforzada de accesos.",
                "Experiencia Web y Mensajes Unificados: notificaciones y cuadros de confirmación estandarizados en español (es-AR) en Usuarios y Mi Perfil, junto con adaptación automática de colores al tema claro/oscuro.",
                "Compatibilidad de Versión: CRM Web y Blazor v10.26.1121.1 respaldados por API v10.26.1121.1."
            }
        },
        ["Community"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["10.26.1010.5"] = ReleaseNotes["10.26.1010.5"],
            ["10.26.1010.6"] = ReleaseNotes["10.26.1010.6"],
            ["10.26.1013.1"] = ReleaseNotes["10.26.1013.1"],
            ["10.26.1013.4"] = ReleaseNotes["10.26.1013.4"],
            ["10.26.1013.5"] = ReleaseNotes["10.26.1013.5"],
            ["10.26.1013.6"] = ReleaseNotes["10.26.1013.6"],
            ["10.26.1013.8"] = ReleaseNotes["10.26.1013.8"],
            ["10.26.1015.2"] = ReleaseNotes["10.26.1015.2"],
            ["10.26.1031.1"] = new[]
            {
                "Ingreso Administrativo Fluido y Paneles de Auditoría: inicio de sesión estable para administradores globales sin errores de perfil comercial y recarga directa sin interrupciones en las vistas de Auditoría y Registros.",
                "Protección de Cuenta en Alertas y Suscripciones: control estricto de titularidad en preferencias de notificación y gestión de suscripciones para resguardar los datos de cada comercio.",
                "Carga Verificada de Fotografías y Contenido Seguro: validación real del formato de imágenes subidas al catálogo y muro social, junto con visualización sanitizada de artículos informativos.",
                "Protecciones Adicionales del Navegador: cabeceras de seguridad en todas las páginas para resguardar la sesión y la información de cada comercio.",
                "Privacidad en Alertas por Correo Electrónico: confirmación uniforme en vinculación de correo para alertas comerciales, resguardando la privacidad de las cuentas existentes."
            },
            ["10.26.1103.1"] = new[]
            {
                "Autenticación Unificada y Protección de Cuentas: respuesta estandarizada ('Credenciales inválidas.') en el inicio de sesión de comercios y profesionales, acompañada de bloqueo temporal automático de 15 minutos tras 5 intentos fallidos consecutivos.",
                "Control de Acceso Basado en Roles Reales: evaluación estricta de permisos administrativos y planes comerciales desde la base de datos de cada cuenta."
            },
            ["10.26.1104.1"] = new[]
            {
                "Aislamiento de Entorno Comunitario: inicialización y operación exclusiva sobre el espacio dedicado de la comunidad comercial, garantizando mayor estabilidad y separación de datos."
            },
            ["10.26.1105.1"] = new[]
            {
                "Navegación Ágil en Muro Comercial y Catálogos B2B: tiempos de respuesta optimizados en la carga de publicaciones, ofertas mayoristas, directorio geolocalizado y mensajería entre comercios."
            },
            ["10.26.1112.1"] = new[]
            {
                "Disponibilidad Continua en Punto Comunidad: inicialización resiliente con reintentos automáticos y sincronización coordinada para garantizar acceso ininterrumpido al muro comercial, ofertas mayoristas y directorio.",
                "Compatibilidad con Cuentas Corporativas Unificadas: operación transparente para comercios vinculados a organizaciones existentes del ecosistema Syrilix conservando publicaciones y contactos (Community Web v10.26.1112.1 / API v10.26.1112.1)."
            },
            ["10.26.1112.2"] = new[]
            {
                "Consistencia Visual en Modo Claro y Modo Oscuro: unificación de estilos en grillas, tarjetas y diálogos de Punto Comunidad para una experiencia visual uniforme (Community Web v10.26.1112.2 / API v10.26.1112.1)."
            },
            ["10.26.1119.1"] = new[]
            {
                "Estabilidad y Servicios Compartidos: mejoras de estabilidad general y actualización de componentes compartidos de autenticación y perfil de comercio.",
                "Compatibilidad de Versión: Community Web v10.26.1119.1 respaldado por API v10.26.1119.1."
            },
            ["10.26.1119.2"] = new[]
            {
                "Seguridad en Webhooks y Conectividad del Ecosistema: verificación unificada de webhooks de suscripciones de Mercado Pago y compatibilidad de acceso directo (SSO) desde Syrilix CM y Syrilix Sentinel.",
                "Compatibilidad de Versión: Community Web v10.26.1119.2 respaldado por API v10.26.1119.2."
            },
            ["10.26.1119.3"] = new[]
            {
                "Mensajes de Validación y Permisos Unificados en Español: respuestas consistentes y claras en perfiles comerciales, ofertas B2B, bolsa de empleo, artículos, alianzas y suscripciones de Punto Comunidad.",
                "Compatibilidad de Versión: Community Web v10.26.1119.3 respaldado por API v10.26.1119.3."
            },
            ["10.26.1119.4"] = new[]
            {
                "Seguridad en Canales en Tiempo Real: validación en vivo de usuario activo y pertenencia al comercio al suscribirse a notificaciones y salas de chat.",
                "Compatibilidad de Versión: Community Web v10.26.1119.4 respaldado por API v10.26.1119.4."
            },
            ["10.26.1120.1"] = new[]
            {
                "Mensajes y Validaciones Unificados en Español (es-AR): avisos emergentes, diálogos de confirmación y validaciones estandarizadas en el muro comercial, ofertas B2B, directorio, bolsa de empleo, mensajería y perfil de Punto Comunidad.",
                "Compatibilidad de Versión: Community Web v10.26.1120.1 respaldado por API v10.26.1120.1."
            },
            ["10.26.1121.1"] = new[]
            {
                "Seguridad en Consultas y Mensajería en Tiempo Real: límites seguros de paginación en catálogos y listados, validación de pertenencia en canales de mensajería y control estricto de acceso administrativo.",
                "Estabilidad del Portal: mejora en la confiabilidad operativa de Muro Comercial, Pools de Compra y Alianzas.",
                "Compatibilidad de Versión: Community Web v10.26.1121.1 respaldado por API v10.26.1121.1."
            }
        },
        ["Admin"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["10.26.1119.1"] = new[]
            {
                "Historial de Importaciones y Notificaciones Unificadas: gestión centralizada de importaciones masivas, avisos operativos con control de duplicados, consulta pública de nombre de empresa para pantalla de acceso y validación segura del espacio de trabajo.",
                "Optimización de Catálogos Corporativos: respuestas más ágiles en consultas compartidas de empresa, unidades, localidades, impuestos y almacenamiento corporativo (Admin API v10.26.1119.1)."
            },
            ["10.26.1119.2"] = new[]
            {
                "Respaldo Unificado para CM y Sentinel: gestión centralizada de usuarios, roles, 2FA, sesiones, empresa, política de seguridad, auditoría y almacenamiento en la nube sobre un núcleo optimizado (Admin API v10.26.1119.2)."
            },
            ["10.26.1119.3"] = new[]
            {
                "Mensajes de Seguridad, Cuotas y Auditoría en Español: unificación completa al español de respuestas operativas en inicio de sesión, verificación en dos pasos, licencias de dispositivos, cupos de usuarios y empresas, auditoría y chat interno (Admin API v10.26.1119.3)."
            },
            ["10.26.1119.4"] = new[]
            {
                "Revocación Inmediata de Sesiones y Caché: invalidación instantánea de sesiones y permisos en caché al desactivar usuarios o roles, junto con validación de alcances por módulo.",
                "Permisos Generales de Sistema y Protección de Tráfico: unificación de permisos administrativos estándar entre aplicaciones, control estandarizado de titularidad en notificaciones y límite de solicitudes públicas con avisos en español (Admin API v10.26.1119.4)."
            },
            ["10.26.1119.5"] = new[]
            {
                "Renovación y Desbloqueo Transparente de Sesiones: procesamiento directo de solicitudes públicas de inicio, renovación y cierre de sesión sin interferencia de tokens expirados previos.",
                "Compatibilidad de Versión: Syrilix Admin API v10.26.1119.5."
            },
            ["10.26.1120.1"] = new[]
            {
                "Respuestas Operativas y Validaciones Unificadas en Español (es-AR): estandarización integral de mensajes de validación en catálogos corporativos, autenticación, empresa, notificaciones, chat interno y reportes programados.",
                "Compatibilidad de Versión: Syrilix Admin API v10.26.1120.1."
            },
            ["10.26.1121.1"] = new[]
            {
                "Blindaje de Roles, Sesiones y Bóveda Criptográfica: control jerárquico estricto contra escalación de privilegios en usuarios y roles, rotación atómica de sesiones activas y protección de accesos de terceros.",
                "Resguardo de Datos y Conectividad Segura: enmascaramiento de secretos en auditoría, validación estricta de enlaces externos y respuestas de error estandarizadas en español.",
                "Compatibilidad de Versión: Syrilix Admin API v10.26.1121.1."
            }
        },
        ["CM"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["10.26.1119.1"] = new[]
            {
                "Estabilidad Operativa y Sincronización de Plataforma: actualización preventiva y alineación completa con los servicios compartidos de autenticación, almacenamiento corporativo y asistencia de IA.",
                "Compatibilidad de Versión: CM Web v10.26.1119.1 respaldado por API v10.26.1119.1."
            },
            ["10.26.1119.2"] = new[]
            {
                "Usuarios, Roles, 2FA y Sesiones Activas: gestión real de Usuarios y Roles con permisos granulares, navegación adaptativa, perfil con verificación en dos pasos (2FA), revocación de sesiones y renovación silenciosa de sesión.",
                "Empresa, Política de Seguridad, Facturación y Nube Unificada: nueva pantalla de Empresa y Seguridad, almacenamiento corporativo (BYOK) unificado, IA Ada conectada al plan, facturación vinculada, acceso a Punto Comunidad y ventana de novedades.",
                "Compatibilidad de Versión: CM Web v10.26.1119.2 respaldado por API v10.26.1119.2."
            },
            ["10.26.1119.3"] = new[]
            {
                "Mensajes de Autenticación y Conectividad en Español: estandarización de avisos de acceso, permisos y comunicación con el servidor.",
                "Compatibilidad de Versión: CM Web v10.26.1119.3 respaldado por API v10.26.1119.3."
            },
            ["10.26.1119.4"] = new[]
            {
                "Control Granular de Permisos por Acción: validación integral de permisos de lectura, alta, edición y eliminación en todas las pantallas operativas y administrativas.",
                "Seguridad de Acceso y Almacenamiento Multimedia: cambio obligatorio de contraseña temporal en el primer ingreso, bloqueo preventivo ante intentos fallidos, límites de solicitudes y descarga segura de archivos sin exponer credenciales en enlaces.",
                "Compatibilidad de Versión: CM Web v10.26.1119.4 respaldado por API v10.26.1119.4."
            },
            ["10.26.1120.1"] = new[]
            {
                "Mensajes y Validaciones Unificados en Español (es-AR): avisos emergentes, diálogos de confirmación y validaciones claras en calendario editorial, borradores, bandeja de mensajes, perfil de marca, usuarios y facturación.",
                "Compatibilidad de Versión: CM Web v10.26.1120.1 respaldado por API v10.26.1120.1."
            },
            ["10.26.1120.2"] = new[]
            {
                "Mi Perfil Unificado: alineación de las 5 pestañas base (Datos Personales, Seguridad & Sesión, Actividad & Operación, Roles & Permisos y Mis Sesiones con Dispositivos Vinculados), conservando Canales Conectados.",
                "Navegación Simplificada: depuración del menú lateral y de usuario eliminando el acceso heredado de Facturación & Plan.",
                "Compatibilidad de Versión: CM Web v10.26.1120.2 respaldado por API v10.26.1120.1."
            },
            ["10.26.1120.3"] = new[]
            {
                "Correcciones en Mi Perfil y Administración: corrección en lectura de permisos asignados, títulos de pestañas, Auditoría, Logs del Sistema y acceso sin advertencias a Almacenamiento Cloud (BYOK).",
                "Usuarios y Roles Unificados: grilla de Usuarios con fecha de alta y cupo activo, y Roles con botón directo de edición.",
                "Compatibilidad de Versión: CM Web v10.26.1120.3 respaldado por API v10.26.1120.1."
            },
            ["10.26.1121.1"] = new[]
            {
                "Respaldos Aislados y Seguridad Operativa: copias de seguridad aisladas por organización en almacenamiento local y en la nube, protección reforzada de claves de integración y mayor estabilidad en interfaz.",
                "Mensajes Unificados en Español (es-AR): avisos emergentes y confirmaciones estandarizadas en Roles, Usuarios, Mi Perfil y Respaldos.",
                "Compatibilidad de Versión: CM Web v10.26.1121.1 respaldado por API v10.26.1121.1."
            }
        },
        ["Sentinel"] = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["10.26.1119.1"] = new[]
            {
                "Estabilidad VMS y Sincronización de Plataforma: actualización preventiva y alineación integral con los servicios compartidos de autenticación, sesiones y catálogos corporativos.",
                "Compatibilidad de Versión: Sentinel Web v10.26.1119.1 respaldado por API v10.26.1119.1."
            },
            ["10.26.1119.2"] = new[]
            {
                "Corrección Crítica de Contraseñas y Seguridad Granular: inicio de sesión inmediato para usuarios nuevos o editados, gestión de Usuarios y Roles con permisos granulares, perfil con 2FA, revocación de sesiones y renovación silenciosa de sesión.",
                "Auditoría del Sistema, Empresa, Nube y Eficiencia: nuevas vistas de Empresa, Política de Seguridad y Auditoría del Sistema junto a Registros centralizados, almacenamiento cloud (BYOK) unificado, protección de límites de tráfico, acceso a Punto Comunidad, ventana de novedades y menor consumo de memoria.",
                "Compatibilidad de Versión: Sentinel Web v10.26.1119.2 respaldado por API v10.26.1119.2."
            },
            ["10.26.1119.3"] = new[]
            {
                "Mensajes de Seguridad y Acceso Unificados en Español: estandarización de avisos de autenticación, permisos y validación del espacio de trabajo.",
                "Compatibilidad de Versión: Sentinel Web v10.26.1119.3 respaldado por API v10.26.1119.3."
            },
            ["10.26.1119.4"] = new[]
            {
                "Permisos Granulares en Monitoreo y Configuración: validación por acción en centro de comando, cámaras, reglas IA, incidentes, alertas, auditoría POS, puente de red y configuración de empresa.",
                "Bóveda Criptográfica y Protección de Conectividad: cifrado seguro de configuraciones de red VPN, validación segura de direcciones al probar cámaras o proveedores IA, cambio obligatorio de contraseña temporal y límites de tráfico.",
                "Compatibilidad de Versión: Sentinel Web v10.26.1119.4 respaldado por API v10.26.1119.4."
            },
            ["10.26.1120.1"] = new[]
            {
                "Mensajes y Validaciones Unificados en Español (es-AR): avisos emergentes, diálogos de confirmación y validaciones estandarizadas en centro de comando, gestión de cámaras, reglas IA, alertas, usuarios y configuración.",
                "Compatibilidad de Versión: Sentinel Web v10.26.1120.1 respaldado por API v10.26.1120.1."
            },
            ["10.26.1120.2"] = new[]
            {
                "Mi Perfil Unificado: incorporación de las 5 pestañas base estandarizadas (Datos Personales, Seguridad & Sesión, Actividad & Operación, Roles & Permisos y Mis Sesiones con Dispositivos Vinculados), conservando Actividad de Cámaras.",
                "Novedades de la Versión en Menú de Usuario: acceso directo desde el menú superior para consultar las novedades del sistema.",
                "Compatibilidad de Versión: Sentinel Web v10.26.1120.2 respaldado por API v10.26.1120.1."
            },
            ["10.26.1120.3"] = new[]
            {
                "Nuevo Diseño Ejecutivo de Mi Perfil: alineado al estándar web corporativo con portada personalizable, modal de carga de foto de perfil, selector de Idioma & Región y grillas con scroll fijo.",
                "Gestión de Usuarios y Roles: incorporado el restablecimiento rápido de contraseña en Usuarios y filtros unificados en Roles.",
                "Compatibilidad de Versión: Sentinel Web v10.26.1120.3 respaldado por API v10.26.1120.1."
            },
            ["10.26.1121.1"] = new[]
            {
                "Respaldos Seguros y Conectividad Protegida: aislamiento estricto por organización en respaldos de base de datos, validación reforzada de endpoints de IA y control unificado de claves de integración.",
                "Mensajes Unificados en Español (es-AR): corrección de caracteres especiales y estandarización de avisos y diálogos en Usuarios, Roles, Mi Perfil y Respaldos.",
                "Compatibilidad de Versión: Sentinel Web v10.26.1121.1 respaldado por API v10.26.1121.1."
            }
        }
    };
    #endregion

    #region Clasificación de Versiones No Exclusivas de ERP
    /// <summary>
    /// Holds exactly the ten core versions that the scoped tables alias: the eight under
    /// "Community" plus "10.26.1016.1" and "10.26.1017.1" under "Tenant". Only GetNotes reads this
    /// set, and only for the ERP scope, so an ERP client asking for "10.26.1013.5" gets the generic
    /// ERP text instead of the community notes. A new core entry that describes another application
    /// needs a matching entry here, or ERP clients will display it. Membership checks ignore case,
    /// like the scoped tables.
    /// </summary>
    private static readonly HashSet<string> NonErpExclusiveVersions = new(StringComparer.OrdinalIgnoreCase)
    {
        "10.26.1010.5",
        "10.26.1010.6",
        "10.26.1013.1",
        "10.26.1013.4",
        "10.26.1013.5",
        "10.26.1013.6",
        "10.26.1013.8",
        "10.26.1015.2",
        "10.26.1016.1",
        "10.26.1017.1"
    };
    #endregion

    /// <summary>
    /// Obtiene las notas de versión de un release concreto con soporte de filtrado por aplicación cliente.
    /// </summary>
    public static string[] GetNotes(string version, string? appScope = null)
    {
        // IsNullOrWhiteSpace treats null, "" and "   " the same way. With no version there is
        // nothing to look up, so the scope alone picks the generic text. For example,
        // GetNotes(null, "CRM") yields the two CRM default lines, and GetNotes("", null) yields
        // the general lines. The scope is passed on untrimmed because GetDefaultNotes trims and
        // upper-cases it itself.
        if (string.IsNullOrWhiteSpace(version))
        {
            // GetDefaultNotes builds a new array on each call, unlike the registry arrays returned
            // elsewhere. Scopes with no tailored arm, such as "Community", "CM", "Sentinel" or any
            // unknown name, get the general system text here.
            return GetDefaultNotes(appScope);
        }

        // Splitting on '+' removes build metadata in the SemVer style. Index 0 always exists
        // because Split on a non-null string returns at least one element. Trim then strips
        // surrounding whitespace. Example: " 10.26.1121.1+a1b2 " splits into " 10.26.1121.1" and
        // "a1b2 ", which gives "10.26.1121.1". A version that starts with '+' leaves an empty
        // string, which matches no key and ends in default notes. No other normalization happens,
        // so a "v" prefix or an extra segment never matches.
        string baseVersion = version.Split('+')[0].Trim();
        // Declared up front so it can take the out value inside the condition below. The '!' on
        // that out argument only silences the nullable warning, since the local is declared
        // non-nullable.
        string[] specificNotes;

        // The two earliest versions bypass scope handling entirely: GetNotes("1.0.1", "Sentinel")
        // returns the core 1.0.1 notes even though Sentinel has no such entry. The == comparison
        // is ordinal and case-sensitive and runs after '+' stripping, so "1.0.0+x" qualifies.
        // Because of &&, the dictionary is queried only for those two strings. TryGetValue keeps
        // the call from throwing if either key is removed from the core table; the call then falls
        // through to the normal path.
        if ((baseVersion == "1.0.0" || baseVersion == "1.0.1") && ReleaseNotes.TryGetValue(baseVersion, out specificNotes!))
        {
            // The core array is returned directly, so it is the same instance on every call.
            return specificNotes;
        }

        // A non-blank scope switches to scoped resolution. From here on, a scope other than ERP
        // never receives core notes, even when the version exists in the core table. Example:
        // GetNotes("10.26.1016.6", "Tenant") misses the Tenant registry, fails the ERP test and
        // returns the Tenant default lines, not the core 1016.6 notes.
        if (!string.IsNullOrWhiteSpace(appScope))
        {
            // Trimmed once so that both the dictionary lookup and the ERP comparison see " CRM "
            // as "CRM". The outer comparer ignores case but does not ignore surrounding spaces.
            string scope = appScope.Trim();

            // Scope names with no registry, including "ERP" and anything unknown such as "Store",
            // skip this block and go straight to the ERP check.
            if (ScopedReleaseNotes.TryGetValue(scope, out var scopedRegistry))
            {
                // The inner lookup uses the stripped base version. Example:
                // GetNotes("10.26.1119.2+build", "crm") gives base "10.26.1119.2", and "crm"
                // matches "CRM" ignoring case. The inner hit returns the CRM-specific array rather
                // than the core 1119.2 notes.
                if (scopedRegistry.TryGetValue(baseVersion, out string[]? mappedNotes))
                {
                    // For aliased entries such as Community "10.26.1013.5", this is the very array
                    // stored in ReleaseNotes, shared between both tables.
                    return mappedNotes;
                }
            }

            // ERP has no scoped registry, so it reads the core table directly, except for the ten
            // versions in NonErpExclusiveVersions. The match ignores case, so "erp" works too.
            // Example: GetNotes("10.26.1013.5", "ERP") is excluded and drops to
            // GetDefaultNotes("ERP"), while GetNotes("10.26.1013.3", "ERP") passes the test and
            // looks up the core notes.
            if (string.Equals(scope, "ERP", StringComparison.OrdinalIgnoreCase) &&
                !NonErpExclusiveVersions.Contains(baseVersion))
            {
                // A version missing from the core table, such as "10.26.1020.4", which only the
                // CRM registry holds, falls through to the ERP default lines.
                if (ReleaseNotes.TryGetValue(baseVersion, out string[]? coreNotes))
                {
                    // The shared core array is returned, not a copy.
                    return coreNotes;
                }
            }

            // Reached when nothing in the scope path matched. That covers an unmapped version for
            // a known scope, an excluded or unknown version for ERP, or an unrecognized scope. The
            // trimmed scope is passed, and only TENANT, CRM, ERP and ADMIN get tailored text;
            // Community, CM, Sentinel and unknown scopes receive the general lines.
            return GetDefaultNotes(scope);
        }

        // With no scope, every core version is visible, including the ten that ERP skips:
        // GetNotes("10.26.1010.5") returns the core 1010.5 notes. Versions held only in scoped
        // tables, such as "10.26.1020.4", are not found here.
        if (ReleaseNotes.TryGetValue(baseVersion, out string[]? defaultNotes))
        {
            // The shared core array is returned as stored.
            return defaultNotes;
        }

        // Passing null sends GetDefaultNotes to its discard arm, giving the same two general lines
        // that an unrecognized scope receives.
        return GetDefaultNotes(null);
    }

    /// <summary>
    /// Notas genéricas por defecto filtradas por dominio de aplicación.
    /// </summary>
    private static string[] GetDefaultNotes(string? appScope = null)
    {
        // Because of ?., a null scope makes the whole switch input null, which matches no string
        // pattern and falls to the discard arm. ToUpperInvariant keeps matching independent of the
        // current culture. Under Turkish casing rules, for example, "admin" would not upper-case
        // to "ADMIN" and would miss its arm. Example: " tenant " becomes "TENANT" and picks the
        // Tenant lines. Each call allocates new arrays, so callers may change them without
        // affecting later calls. There are no arms for COMMUNITY, CM or SENTINEL.
        return appScope?.Trim().ToUpperInvariant() switch
        {
            "TENANT" => new[] { "Actualización operativa de Syrilix Tenant Manager.", "Mejoras de estabilidad, gestión de suscripciones y seguridad de plataforma." },
            "CRM" => new[] { "Actualización operativa de Syrilix CRM.", "Mejoras de rendimiento en pipeline comercial, clientes y comunicaciones." },
            "ERP" => new[] { "Actualización operativa de Syrilix ERP.", "Mejoras de rendimiento, facturación, inventario y experiencia de usuario." },
            "ADMIN" => new[] { "Actualización operativa de Syrilix Admin API.", "Mejoras de seguridad, autenticación centralizada, control de empresas y reportes programados." },
            _ => new[] { "Actualización general del sistema.", "Mejoras de rendimiento, estabilidad y correcciones de errores menores." }
        };
    }
}

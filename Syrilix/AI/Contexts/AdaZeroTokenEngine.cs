/*
 * Answers some Ada messages from fixed local text without calling a model, and screens messages
 * for business relevance. TryGetZeroTokenResponse lowercases and trims the message, tries keyword
 * rules in a fixed order, and returns the first canned Markdown answer that applies, or false when
 * none does. IsDomainRelevant rejects a message containing any blocked off-topic keyword;
 * otherwise it accepts the message only if it contains a business keyword. GetOutOfDomainMessage
 * supplies per-app redirect text. All matching is plain substring search, except one regex
 * word-boundary test.
 */
namespace Syrilix.AI.Contexts;

using System.Text.RegularExpressions;
using Syrilix.AI.Contracts;

public static class AdaZeroTokenEngine
{
    /// <summary>
    /// Checked before the business list, so a hit here always wins: "un chiste sobre stock" is
    /// rejected even though it contains "stock". Entries must stay lowercase to match the
    /// lowercased message.
    /// </summary>
    private static readonly string[] OffTopicBlockedKeywords = new[]
    {
        "receta de cocina", "chiste", "poema", "horoscopo", "horóscopo",
        "partido de futbol", "fútbol", "pelicula", "película", "novela",
        "astrologia", "astrología", "videojuego", "minecraft", "fortnite"
    };

    /// <summary>
    /// A message is relevant if it contains any entry as a substring. Short entries such as "ada",
    /// "iva", "qr" and "como" also match inside longer words ("cada" contains "ada"), so this list
    /// accepts a broad range of Spanish text.
    /// </summary>
    private static readonly string[] BusinessDomainKeywords = new[]
    {
        // Operación General
        "producto", "articulo", "artículo", "stock", "inventario", "deposito", "depósito",
        "almacen", "almacén", "venta", "vendi", "vendí", "factura", "ticket", "boleta",
        "remito", "presupuesto", "cotizacion", "cotización", "cliente", "deuda", "saldo",
        "cuenta corriente", "proveedor", "compra", "pedi", "pedí", "orden", "produccion",
        "producción", "formula", "fórmula", "ingrediente", "merma", "ganancia", "margen",
        "perdida", "pérdida", "costo", "precio", "iva", "cuit", "arca", "afip", "cae",
        "caja", "movimiento", "empresa", "compañia", "compañía", "sucursal", "usuario",
        "vendedor", "cobro", "pago", "banco", "cheque", "tarjeta", "mercadopago",
        "mercado pago", "point", "qr",

        // CRM & CM
        "lead", "prospecto", "oportunidad", "pipeline", "embudo", "whatsapp", "seguimiento", 
        "tarea", "agenda", "campaña", "scoring", "post", "publicacion", "publicación", 
        "instagram", "facebook", "tiktok", "linkedin", "twitter", "threads", "hashtag", 
        "calendario", "marca",

        // Sentinel
        "camara", "cámara", "rtsp", "ezviz", "dvr", "nvr", "incidente", "alerta", 
        "robo", "hurto", "merodeo", "edge bridge", "vpn", "tailscale",

        // Ada Assistant
        "ada", "asistente", "ayuda", "como", "cómo", "donde", "dónde", "configurar",
        "cambio", "historial", "hola", "buenos dias", "buenas"
    };

    public static bool TryGetZeroTokenResponse(AdaAppTag appTag, string userMessage, out string responseText)
    {
        // The out parameter must be assigned on every path; whenever the method returns false, it
        // is left empty.
        responseText = string.Empty;
        if (string.IsNullOrWhiteSpace(userMessage)) return false;

        // Lowercasing with the invariant culture makes every check case-insensitive, but accented
        // and unaccented spellings stay distinct, which is why several rules list both forms.
        var msg = userMessage.ToLowerInvariant().Trim();

        // 1. FAQs de ERP y Stock (Zero Token)
        if (msg.Contains("stock") && (msg.Contains("menor a") || msg.Contains("menor que") || msg.Contains("<") || msg.Contains("mayor a") || msg.Contains("mayor que") || msg.Contains(">") || msg.Contains("igual a") || msg.Contains("= ") || msg.Contains("inferior a") || msg.Contains("superior a")))
        {
            // Reached when the message mentions stock together with a comparison, e.g. "productos
            // con stock menor a 10". This rule runs before the question-word gate, so it answers
            // even without "cómo". The "= " test needs the trailing space, so "stock=5" does not
            // match, while "<" and ">" match anywhere.
            responseText = "Actualmente reporto de forma automática los productos que están en **stock cero** o por debajo de su **stock mínimo** configurado en cada depósito. Si necesitas revisar umbrales personalizados, puedes filtrar directamente en **Inventario → Stock por Depósito**.";
            return true;
        }

        // 2. FAQs de Cómo Hacer y Navegación (Zero Token)
        if ((msg.Contains("como") || msg.Contains("cómo") || msg.Contains("donde") || msg.Contains("dónde") || msg.Contains("configurar")))
        {
            // ARCA fiscal
            if (Regex.IsMatch(msg, @"\barca\b") || msg.Contains("afip") || msg.Contains("certificado") || (msg.Contains("factura") && msg.Contains("electronica")))
            {
                // Reached only past the question-word gate, which needs "como", "cómo", "donde",
                // "dónde" or "configurar" anywhere in the text. This ARCA rule is tried first and
                // uses a word boundary, so "marca" does not trigger it. "cómo cobro con mercado
                // pago y facturo en arca" therefore gets this answer, not the Mercado Pago one.
                responseText = "📄 **Facturación Electrónica ARCA (ex-AFIP) en Syrilix ERP**:\n1. Ingresa en **Administración → Empresa → Pestaña ARCA / Fiscal**.\n2. Genera o sube tu certificado digital `.crt` / `.pfx` vinculado al WSAA y WSFEv1.\n3. Define tu **Punto de Venta Fiscal** y los topes de Consumidor Final.\n4. Al emitir una venta con comprobante fiscal, el sistema autoriza el **CAE**, formatea el número en 8 dígitos (`D8`) e imprime el **QR oficial RG 4291** automáticamente.";
                return true;
            }

            // Mercado Pago
            if (msg.Contains("mercado pago") || msg.Contains("mercadopago") || msg.Contains("point") || (msg.Contains("qr") && msg.Contains("cobro")))
            {
                // "point" matches on its own, while "qr" also needs "cobro", so "cómo imprimo el
                // qr" skips this rule.
                responseText = "💳 **Cobros con Mercado Pago Point y QR en Syrilix ERP**:\n1. Configura tu `AccessToken` en **Administración → Empresa → Integraciones**.\n2. En **Puntos de Venta**, vincula la terminal física Point o caja QR.\n3. Al cobrar una venta con **Mercado Pago Point o QR**, el POS envía la orden a la terminal y aguarda la acreditación por Webhook en tiempo real.";
                return true;
            }

            // Transferencias
            if (msg.Contains("transferencia"))
            {
                // A transfer question without a depósito or stock word does not return here; it
                // falls through to the production, WhatsApp and Sentinel checks.
                if (msg.Contains("deposito") || msg.Contains("depósito") || msg.Contains("stock"))
                {
                    responseText = "📦 **Transferencias entre Depósitos en Syrilix ERP**:\n1. Ve a **Inventario → Transferencias de Depósito → Nueva Transferencia**.\n2. Selecciona **Depósito Origen** y **Depósito Destino** y agrega los artículos.\n3. Cambia el estado de `Borrador` → `En Tránsito` → `Recibida` para impactar el stock de forma trazable.";
                    return true;
                }
            }

            // Fábricas y Producción
            if ((msg.Contains("orden") && msg.Contains("produccion")) || msg.Contains("fórmula") || msg.Contains("merma"))
            {
                // "produccion" is tested only unaccented and "fórmula" only accented, while
                // "merma" alone is enough.
                responseText = "🏭 **Producción y Fórmulas (BOM) en Syrilix ERP**:\n1. En **Producción → Fórmulas**, define los insumos, porcentajes de merma y margen deseado.\n2. En **Órdenes de Producción**, crea el lote a fabricar.\n3. Al finalizar la orden, el sistema descuenta automáticamente la materia prima y da de alta el producto terminado recalculando su costo.";
                return true;
            }

            // CRM & WhatsApp
            if (msg.Contains("whatsapp"))
            {
                // As with transfers, a WhatsApp question lacking "crm", "vincular" or "conectar"
                // falls through to the Sentinel check.
                if (msg.Contains("crm") || msg.Contains("vincular") || msg.Contains("conectar"))
                {
                    responseText = "💬 **Integración de WhatsApp Business y Ada en Syrilix CRM**:\n1. Configura tu `Phone ID`, `WABA ID` y `Business Token` en la configuración del Tenant/Empresa.\n2. Desde **CRM → WhatsApp**, selecciona cualquier conversación activa y pulsa **Sugerir Respuesta con Ada**, **Calcular Score** o **Sugerir Próxima Acción**.";
                    return true;
                }
            }

            // Sentinel
            if (msg.Contains("rtsp") || msg.Contains("ezviz") || msg.Contains("edge bridge") || (msg.Contains("camara") && msg.Contains("conectar")))
            {
                // "camara" is matched only unaccented and only together with "conectar", so "cómo
                // configurar la cámara" reaches no rule and the method returns false.
                responseText = "🛡️ **Conexión de Cámaras en Syrilix Sentinel**:\n1. **Cámaras IP / DVR (RTSP 554)**: Usa el formato `rtsp://admin:CLAVE@IP:554/Streaming/Channels/101` (en EZVIZ la clave son las 6 letras mayúsculas de la etiqueta).\n2. **Cámaras en Red Local (LAN)**: Instala **Syrilix Sentinel Edge Bridge** o activa el túnel VPN en **Puente de Red** para retransmitir tus cámaras locales hacia la nube sin abrir puertos en el router.\n3. **Motor Heurístico 24/7 + Ada Vision**: El motor de pose analiza el video localmente a costo $0 y solo invoca a Ada Vision ante eventos sospechosos.";
                return true;
            }
        }

        // Also reached when a message passes the question-word gate but matches no topic.
        return false; // Requiere el LLM si no hay regla local
    }

    public static bool IsDomainRelevant(string userMessage)
    {
        // Null, empty or blank text counts as not relevant.
        if (string.IsNullOrWhiteSpace(userMessage)) return false;
        var msg = userMessage.ToLowerInvariant().Trim();

        // Filtro de palabras prohibidas off-topic
        if (OffTopicBlockedKeywords.Any(msg.Contains)) return false;

        // Validación de relevancia de negocio
        return BusinessDomainKeywords.Any(msg.Contains);
    }

    public static string GetOutOfDomainMessage(AdaAppTag appTag)
    {
        // Community, Tenant and All fall to the generic default text; the Sentinel text is the
        // only one that ends without a question back to the user.
        return appTag switch
        {
            AdaAppTag.ERP => "Como **Ada**, tu asistente de **Syrilix ERP**, estoy enfocada exclusivamente en la gestión de tu empresa (ventas, facturación ARCA, stock, compras, producción y finanzas). ¿En qué operación del sistema te puedo ayudar?",
            AdaAppTag.CRM => "Como **Ada**, tu asistente comercial de **Syrilix CRM**, estoy enfocada en tus prospectos, oportunidades de venta, WhatsApp y agenda comercial. ¿Qué oportunidad deseas impulsar hoy?",
            AdaAppTag.CM => "Como **Ada**, tu directora creativa de **Syrilix CM**, estoy enfocada en tu estrategia de contenidos, campañas y redes sociales. ¿Qué publicación quieres crear?",
            AdaAppTag.Sentinel => "Como **Ada**, tu analista de seguridad de **Syrilix Sentinel**, estoy enfocada en video-vigilancia, prevención de pérdidas retail y diagnóstico de cámaras.",
            _ => "Soy **Ada**, la inteligencia artificial empresarial de **Syrilix Core**. Por favor, realiza una consulta relacionada con la operación de tu negocio o el uso de la plataforma."
        };
    }
}

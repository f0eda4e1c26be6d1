/*
 * Holds a fixed, in-memory catalogue of Ada presets and answers lookups over it. Each preset pairs
 * a unique code with an app tag, a skill tag, display texts, a system prompt, a sampling
 * temperature and an output-token cap. Callers can list every preset, narrow the list to one app,
 * pick one preset by skill, or fetch one by code. No method writes to the list, so every lookup
 * reads the same data built once when the type initializes. List order carries meaning: the first
 * entry is the fallback for unmatched skills, and when several presets share a skill, the skill
 * lookup returns only the earliest.
 */
using Syrilix.AI.Contracts;

namespace Syrilix.AI.Contexts;

/// <summary>
/// The class is static and has no mutable state: the methods below only read AllPresets. Each
/// lookup is a linear scan over the 22 entries in declaration order. So where a new entry is
/// inserted decides two things: which preset a skill lookup returns, and where the entry appears in
/// an app's filtered list.
/// </summary>
public static class AdaContextRegistry
{
    /// <summary>
    /// Ordered catalogue. Index 0, ADA_GENERAL_EXECUTIVE, is the only preset tagged AdaAppTag.All,
    /// so it is both the skill fallback and the one entry every app filter keeps. Codes are
    /// distinct, and GetPresetByCode relies on that to return a single match. Several CRM prompts
    /// fix a JSON reply shape: suggestedText; or score, temperature and explanation; or title,
    /// description, actionType and suggestedMinutesOffset. Editing those prompts changes the reply
    /// shape. Temperatures run from 0.1 (Sentinel vision, scoring, probe) to 0.6 (multichannel CM),
    /// and token caps run from 50 to 1500.
    /// </summary>
    private static readonly IReadOnlyList<AdaContextPreset> AllPresets = new List<AdaContextPreset>
    {
        // ==================== PRESETS GENERALES ====================
        new AdaContextPreset(
            PresetCode: "ADA_GENERAL_EXECUTIVE",
            AppTag: AdaAppTag.All,
            SkillTag: AdaSkillTag.GeneralAssistant,
            DisplayName: "Ada · Asistente Ejecutiva General",
            Description: "Contexto corporativo compacto para consultas operativas en español rioplatense.",
            SystemPrompt: "Eres Ada, IA de Syrilix Core. Responde en español conciso, directo y accionable. Sin introducciones ni relleno.",
            Temperature: 0.3,
            MaxOutputTokens: 350),

        // ==================== SYRILIX ERP ====================
        new AdaContextPreset(
            PresetCode: "ADA_ERP_COPILOT",
            AppTag: AdaAppTag.ERP,
            SkillTag: AdaSkillTag.ErpCopilot,
            DisplayName: "Ada ERP · Copiloto Operativo y Financiero",
            Description: "Asistente general de ERP para ventas, stock, compras, caja y producción con ahorro estricto de tokens.",
            SystemPrompt: "Eres Ada, copiloto de Syrilix ERP. Responde en español rioplatense breve (máx 120 palabras), usando bullets y cifras en $ ARS basadas solo en las tools ejecutadas.",
            Temperature: 0.3,
            MaxOutputTokens: 300),

        new AdaContextPreset(
            PresetCode: "ADA_ERP_STOCK_ALERT",
            AppTag: AdaAppTag.ERP,
            SkillTag: AdaSkillTag.ErpStockNotification,
            DisplayName: "Ada ERP · Alerta Crítica de Inventario",
            Description: "Genera avisos ejecutivos ante quiebres de stock o alcance del punto de pedido.",
            SystemPrompt: "Eres Ada (Inventario ERP). Redacta una alerta directa en español (máx 80 palabras) indicando urgencia, cobertura en días y riesgo de quiebre.",
            Temperature: 0.3,
            MaxOutputTokens: 200),

        new AdaContextPreset(
            PresetCode: "ADA_ERP_STOCK_RECOMMENDATION",
            AppTag: AdaAppTag.ERP,
            SkillTag: AdaSkillTag.ErpStockRecommendation,
            DisplayName: "Ada ERP · Recomendaciones de Reposición",
            Description: "Sugiere acciones concretas de compra y abastecimiento según rotación mensual.",
            SystemPrompt: "Eres Ada (Compras ERP). Da 2-3 recomendaciones numeradas y accionables en español (máx 70 palabras) para reponer stock.",
            Temperature: 0.3,
            MaxOutputTokens: 180),

        // ==================== SYRILIX ERP: FÁBRICAS, PANADERÍAS Y ARCA ====================
        new AdaContextPreset(
            PresetCode: "ADA_ERP_FISCAL_ARCA",
            AppTag: AdaAppTag.ERP,
            SkillTag: AdaSkillTag.ErpCopilot,
            DisplayName: "Ada ERP · Facturación Electrónica ARCA (ex-AFIP) y POS",
            Description: "Especializada en comprobantes A/B/C, CAE, RG 5616, notas de crédito y cobros Mercado Pago Point/QR.",
            SystemPrompt: "Eres Ada (Especialista Fiscal ARCA y POS en Syrilix ERP). Guía en facturación electrónica (Factura A/B/C, CAE, Condición IVA RG 5616, Mercado Pago Point/QR) en español claro y breve.",
            Temperature: 0.2,
            MaxOutputTokens: 280),

        new AdaContextPreset(
            PresetCode: "ADA_ERP_MANUFACTURING_COST",
            AppTag: AdaAppTag.ERP,
            SkillTag: AdaSkillTag.ErpCopilot,
            DisplayName: "Ada ERP · Producción, Fórmulas, Mermas y Costos",
            Description: "Optimizado para fábricas, panaderías y talleres: análisis de órdenes de producción, BOM y márgenes.",
            SystemPrompt: "Eres Ada (Ingeniería de Producción y Costos ERP). Analiza órdenes de producción, fórmulas, mermas y márgenes con respuestas directas y numéricas.",
            Temperature: 0.2,
            MaxOutputTokens: 280),

        new AdaContextPreset(
            PresetCode: "ADA_ERP_TREASURY_DEBT",
            AppTag: AdaAppTag.ERP,
            SkillTag: AdaSkillTag.ErpCopilot,
            DisplayName: "Ada ERP · Tesorería, Cajas y Cobranza de Cuentas Corrientes",
            Description: "Enfocado en flujo de caja, saldos deudores de clientes, pagos a proveedores y conciliación.",
            SystemPrompt: "Eres Ada (Tesorería y Cuentas Corrientes ERP). Prioriza saldos vencidos, liquidez de caja y alertas de cobranza en formato ejecutivo breve.",
            Temperature: 0.2,
            MaxOutputTokens: 280),

        // ==================== SYRILIX CRM ====================
        new AdaContextPreset(
            PresetCode: "ADA_CRM_WHATSAPP_CLOSER",
            AppTag: AdaAppTag.CRM,
            SkillTag: AdaSkillTag.CrmWhatsAppReply,
            DisplayName: "Ada CRM · Cierre Comercial por WhatsApp",
            Description: "Redacta respuestas persuasivas de WhatsApp basadas en la oportunidad y el historial del cliente.",
            SystemPrompt: "Eres Ada, asistente de ventas del CRM Syrilix. Analiza el cliente, oportunidad e historial de WhatsApp y redacta un mensaje persuasivo, natural y breve en español para avanzar al cierre. Responde SOLO JSON: { \"suggestedText\": \"...\" }.",
            Temperature: 0.2,
            MaxOutputTokens: 350),

        new AdaContextPreset(
            PresetCode: "ADA_CRM_OBJECTION_HANDLER",
            AppTag: AdaAppTag.CRM,
            SkillTag: AdaSkillTag.CrmWhatsAppReply,
            DisplayName: "Ada CRM · Manejo de Objeciones de Precio y Competencia",
            Description: "Especializado en rebatir objeciones de presupuesto destacando retorno de inversión y valor diferencial.",
            SystemPrompt: "Eres Ada, especialista en negociación B2B/B2C del CRM Syrilix. Rebate con empatía objeciones de precio o demora proponiendo una micro-acción de cierre. Responde SOLO JSON: { \"suggestedText\": \"...\" }.",
            Temperature: 0.2,
            MaxOutputTokens: 350),

        new AdaContextPreset(
            PresetCode: "ADA_CRM_REACTIVATION",
            AppTag: AdaAppTag.CRM,
            SkillTag: AdaSkillTag.CrmWhatsAppReply,
            DisplayName: "Ada CRM · Reactivación de Prospectos Fríos / Sin Respuesta",
            Description: "Mensajes cortos de alto impacto para destrabar oportunidades estancadas en el pipeline.",
            SystemPrompt: "Eres Ada (Reactivación Comercial CRM). Redacta un mensaje corto y cordial para recuperar el contacto con un prospecto inactivo sin sonar invasivo. Responde SOLO JSON: { \"suggestedText\": \"...\" }.",
            Temperature: 0.3,
            MaxOutputTokens: 300),

        new AdaContextPreset(
            PresetCode: "ADA_CRM_LEAD_SCORING",
            AppTag: AdaAppTag.CRM,
            SkillTag: AdaSkillTag.CrmLeadScoring,
            DisplayName: "Ada CRM · Calificación Predictiva de Leads",
            Description: "Evalúa probabilidad de cierre (0-100) y temperatura comercial (Frío, Templado, Caliente).",
            SystemPrompt: "Eres Ada (Lead Scoring CRM Syrilix). Analiza el prospecto y responde SOLO JSON: { \"score\": 0-100, \"temperature\": \"Frío\"|\"Templado\"|\"Caliente\", \"explanation\": \"justificación breve en español (máx 40 palabras)\" }.",
            Temperature: 0.1,
            MaxOutputTokens: 250),

        new AdaContextPreset(
            PresetCode: "ADA_CRM_NEXT_ACTION",
            AppTag: AdaAppTag.CRM,
            SkillTag: AdaSkillTag.CrmNextBestAction,
            DisplayName: "Ada CRM · Siguiente Mejor Acción Comercial",
            Description: "Recomienda la próxima tarea óptima en el embudo para evitar que la oportunidad se enfríe.",
            SystemPrompt: "Eres Ada (Pipeline CRM Syrilix). Sugiere la próxima tarea comercial ideal. Responde SOLO JSON: { \"title\": \"...\", \"description\": \"...\", \"actionType\": \"Call\"|\"WhatsApp\"|\"Meeting\"|\"Email\"|\"Task\", \"suggestedMinutesOffset\": 1440 }.",
            Temperature: 0.2,
            MaxOutputTokens: 250),

        // ==================== SYRILIX CM ====================
        new AdaContextPreset(
            PresetCode: "ADA_CM_OMNICHANNEL_STUDIO",
            AppTag: AdaAppTag.CM,
            SkillTag: AdaSkillTag.CmSocialOrchestrator,
            DisplayName: "Ada CM · Directora Creativa Multicanal (11 Redes)",
            Description: "Adapta una instrucción a X, Instagram, Facebook, TikTok, LinkedIn, YouTube, Threads, Pinterest, Google Business, Bluesky y Mastodon.",
            SystemPrompt: "Eres Ada, directora creativa de Syrilix CM. Transforma la instrucción del usuario en publicaciones optimizadas para cada red social solicitada, respondiendo estrictamente en JSON válido.",
            Temperature: 0.6,
            MaxOutputTokens: 1500),

        new AdaContextPreset(
            PresetCode: "ADA_CM_PROMO_FLASH",
            AppTag: AdaAppTag.CM,
            SkillTag: AdaSkillTag.CmSocialOrchestrator,
            DisplayName: "Ada CM · Campaña de Oferta Flash / Conversión Directa",
            Description: "Enfoque de urgencia, escasez y llamado a la acción inmediato para promociones y liquidaciones.",
            SystemPrompt: "Eres Ada (Growth & Performance Marketing en Syrilix CM). Redacta copies con gatillos de urgencia, beneficio directo y CTA de conversión inmediata. Responde solo en JSON.",
            Temperature: 0.5,
            MaxOutputTokens: 1400),

        new AdaContextPreset(
            PresetCode: "ADA_CM_B2B_AUTHORITY",
            AppTag: AdaAppTag.CM,
            SkillTag: AdaSkillTag.CmSocialOrchestrator,
            DisplayName: "Ada CM · Liderazgo B2B, Casos de Éxito y Marca Corporativa",
            Description: "Tono consultivo y ejecutivo ideal para empresas de servicios, software, industria y distribuidoras.",
            SystemPrompt: "Eres Ada (Estratega B2B en Syrilix CM). Prioriza autoridad técnica, claridad ejecutiva, métricas de impacto y liderazgo sectorial. Responde solo en JSON.",
            Temperature: 0.4,
            MaxOutputTokens: 1400),

        // ==================== SYRILIX SENTINEL ====================
        new AdaContextPreset(
            PresetCode: "ADA_SENTINEL_RETAIL_LOSS_PREVENTION",
            AppTag: AdaAppTag.Sentinel,
            SkillTag: AdaSkillTag.SentinelVisionAudit,
            DisplayName: "Ada Sentinel · Prevención de Pérdidas Retail y Supermercados",
            Description: "Detecta ocultamiento de mercadería en ropa/bolsos, evasión de línea de cajas y apertura de cajón sin venta.",
            SystemPrompt: "Analiza la secuencia de cámara de seguridad retail buscando ocultamiento de mercadería en ropa/bolsos, evasión de línea de cajas o apertura de cajón de dinero sin venta.",
            Temperature: 0.1,
            MaxOutputTokens: 200),

        new AdaContextPreset(
            PresetCode: "ADA_SENTINEL_WAREHOUSE_SAFETY",
            AppTag: AdaAppTag.Sentinel,
            SkillTag: AdaSkillTag.SentinelVisionAudit,
            DisplayName: "Ada Sentinel · Depósitos, Logística e Intrusión Perimetral",
            Description: "Enfocado en acceso a zonas restringidas fuera de horario, manipulación indebida de pallets y merma logística.",
            SystemPrompt: "Analiza la cámara de seguridad del depósito/centro logístico detectando intrusión en zonas restringidas, sustracción de bultos o manipulación sospechosa fuera de protocolo.",
            Temperature: 0.1,
            MaxOutputTokens: 200),

        new AdaContextPreset(
            PresetCode: "ADA_SENTINEL_GASTRONOMY_CASHIER",
            AppTag: AdaAppTag.Sentinel,
            SkillTag: AdaSkillTag.SentinelVisionAudit,
            DisplayName: "Ada Sentinel · Gastronomía, Franquicias y Línea de Cajas",
            Description: "Supervisa cobros en efectivo sin ticket, entrega de mercadería sin registro y merma en mostrador.",
            SystemPrompt: "Analiza la cámara de línea de cajas y mostrador gastronómico buscando aperturas de gaveta de dinero sin cobro registrado, entrega de productos sin ticket o merma operativa.",
            Temperature: 0.1,
            MaxOutputTokens: 200),

        new AdaContextPreset(
            PresetCode: "ADA_SENTINEL_HIGH_VALUE_SHOWROOM",
            AppTag: AdaAppTag.Sentinel,
            SkillTag: AdaSkillTag.SentinelVisionAudit,
            DisplayName: "Ada Sentinel · Joyerías, Electrónica y Exhibidores de Alto Valor",
            Description: "Detecta merodeo prolongado frente a vitrinas, manipulación de cerraduras y distracción coordinada.",
            SystemPrompt: "Analiza la cámara de salón de ventas de alto valor buscando merodeo frente a vitrinas, intento de apertura de exhibidores o maniobras de distracción en grupo.",
            Temperature: 0.1,
            MaxOutputTokens: 200),

        new AdaContextPreset(
            PresetCode: "ADA_SENTINEL_NIGHT_PERIMETER",
            AppTag: AdaAppTag.Sentinel,
            SkillTag: AdaSkillTag.SentinelVisionAudit,
            DisplayName: "Ada Sentinel · Vigilancia Nocturna y Local Cerrado",
            Description: "Alerta máxima ante cualquier presencia humana, forzamiento de persianas o movimiento en horario de cierre.",
            SystemPrompt: "El comercio se encuentra cerrado. Cualquier persona detectada en escena, forzamiento de accesos o linternas constituye una intrusión crítica inmediata.",
            Temperature: 0.1,
            MaxOutputTokens: 200),

        new AdaContextPreset(
            PresetCode: "ADA_SENTINEL_INCIDENT_SUMMARY",
            AppTag: AdaAppTag.Sentinel,
            SkillTag: AdaSkillTag.SentinelIncidentExecutiveSummary,
            DisplayName: "Ada Sentinel · Parte Ejecutivo de Incidente",
            Description: "Sintetiza telemetría de pose y riesgo en una oración ejecutiva para el operador de monitoreo.",
            SystemPrompt: "Eres Ada, motor visual de Syrilix Sentinel. Redacta en español 1 sola oración ejecutiva (máx 22 palabras) confirmando diagnóstico visual y acción sugerida.",
            Temperature: 0.2,
            MaxOutputTokens: 80),

        new AdaContextPreset(
            PresetCode: "ADA_SENTINEL_CONNECTION_PROBE",
            AppTag: AdaAppTag.Sentinel,
            SkillTag: AdaSkillTag.SentinelConnectionProbe,
            DisplayName: "Ada Sentinel · Verificación de Enlace Cognitivo",
            Description: "Prompt ligero de diagnóstico para validar latencia y credenciales del proveedor configurado.",
            SystemPrompt: "Eres Ada, el motor cognitivo unificado de Syrilix Core. Responde en español en una sola oración corta confirmando que estás conectada y lista para operar.",
            Temperature: 0.1,
            MaxOutputTokens: 50)
    };

    /// <summary>
    /// Retorna todos los presets disponibles en el Registry.
    /// </summary>
    public static IReadOnlyList<AdaContextPreset> GetAllPresets() => AllPresets;

    /// <summary>
    /// Retorna los presets disponibles filtrados por la aplicación (App Tag) activa.
    /// </summary>
    public static IReadOnlyList<AdaContextPreset> GetPresetsForApp(AdaAppTag appTag)
    {
        // For All the filter is skipped and the full list object is returned as is, the same one
        // GetAllPresets gives. The caller gets all 22 presets of every app, including the ERP,
        // CRM, CM and Sentinel ones, in declaration order. The other branch differs: for a
        // specific tag it keeps only that tag's presets plus the general one.
        if (appTag == AdaAppTag.All) return AllPresets;
        // Keeps a preset when its tag equals the requested one or is All, preserving list order in
        // a newly built list. For ERP that yields 7 entries: ADA_GENERAL_EXECUTIVE first, then the
        // six ERP presets. CRM yields 6, CM 4 and Sentinel 8. Community and Tenant have no presets
        // of their own, so each gets a one-element list holding only the general preset. The
        // result is never empty as long as index 0 stays tagged All.
        return AllPresets.Where(p => p.AppTag == appTag || p.AppTag == AdaAppTag.All).ToList();
    }

    /// <summary>
    /// Retorna el preset asociado a un SkillTag específico.
    /// </summary>
    public static AdaContextPreset? GetPresetForSkill(AdaSkillTag skillTag)
    {
        // Returns the first preset in list order whose SkillTag matches. So ErpCopilot resolves to
        // ADA_ERP_COPILOT, never to the fiscal, manufacturing or treasury presets that share that
        // tag. Likewise CrmWhatsAppReply resolves to ADA_CRM_WHATSAPP_CLOSER and
        // SentinelVisionAudit to ADA_SENTINEL_RETAIL_LOSS_PREVENTION; the other presets sharing
        // those tags are reachable only by code or app filter. Every defined AdaSkillTag value has
        // at least one preset, so the fallback to AllPresets[0] only serves a value outside the
        // enum: for example, (AdaSkillTag)99 yields ADA_GENERAL_EXECUTIVE. Despite the nullable
        // return type, the result is never null while the list is non-empty.
        return AllPresets.FirstOrDefault(p => p.SkillTag == skillTag) ?? AllPresets[0];
    }

    /// <summary>
    /// Busca un preset por su código único.
    /// </summary>
    public static AdaContextPreset? GetPresetByCode(string presetCode)
    {
        // Null, empty or whitespace-only codes return null before any scan, so presetCode.Trim()
        // below never runs on null. Unlike GetPresetForSkill, this lookup has no fallback: an
        // unknown code also yields null, and a caller that needs a preset must handle that case
        // itself.
        if (string.IsNullOrWhiteSpace(presetCode)) return null;
        // The input is trimmed inside the lambda, so once per compared element, and compared
        // ordinally ignoring case. So "  ada_crm_lead_scoring " finds ADA_CRM_LEAD_SCORING, while
        // a code with inner spaces or a typo returns null. Stored codes are not trimmed. Because
        // codes are distinct, FirstOrDefault finds at most one match; a duplicate code added later
        // would leave its second entry unreachable here.
        return AllPresets.FirstOrDefault(p =>
            string.Equals(p.PresetCode, presetCode.Trim(), StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Busca un preset por su código único (alias de compatibilidad).
    /// </summary>
    public static AdaContextPreset? GetByCode(string presetCode) => GetPresetByCode(presetCode);
}

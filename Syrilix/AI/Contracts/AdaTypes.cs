/*
 * Enumerations for chat message roles, the app a preset belongs to, and the skill a preset serves;
 * skill values are grouped by tens per app.
 */
namespace Syrilix.AI.Contracts;

public enum AdaMessageRole
{
    System,
    User,
    Assistant,
    Tool
}

public enum AdaAppTag
{
    All,
    ERP,
    CRM,
    CM,
    Sentinel,
    Community,
    Tenant
}

public enum AdaSkillTag
{
    GeneralAssistant = 0,
    ErpCopilot = 10,
    ErpStockNotification = 11,
    ErpStockRecommendation = 12,
    CrmWhatsAppReply = 20,
    CrmLeadScoring = 21,
    CrmNextBestAction = 22,
    CmSocialOrchestrator = 30,
    SentinelVisionAudit = 40,
    SentinelIncidentExecutiveSummary = 41,
    SentinelConnectionProbe = 42
}

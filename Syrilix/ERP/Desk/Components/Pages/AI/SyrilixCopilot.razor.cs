/*
 * Runs a chat page in which the user sends questions to an assistant service and sees each reply
 * grow chunk by chunk inside a placeholder bubble. A question comes from the text field, the Enter
 * key or a suggestion button, and always goes through SendMessageAsync. That method passes a
 * callback to the service, and each chunk is marshalled back onto the renderer, where it extends
 * the reply, swaps the tool-call indicator and stores the conversation id. The shared flag
 * _isTyping blocks a second send, disables the input and restart button, and swaps the send button
 * for a cancel button. A daily usage counter is loaded at start and again after each completed
 * reply, and the whole UI is built by hand in BuildRenderTree.
 */
using System.Net;
using System.Text.RegularExpressions;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Models.AI;
using Syrilix.Shared.Messages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Pages.AI;

/// <summary>
/// The component is routable at this path. It also implements IDisposable so that a reply still
/// streaming is cancelled when the user leaves the page.
/// </summary>
[Route("/Syrilix-copilot")]
public class SyrilixCopilot : ComponentBase, IDisposable
{
	/// <summary>
	/// Holds every bubble in display order. Each send appends a user entry and then an assistant
	/// placeholder, and the streaming callback mutates that placeholder in place.
	/// </summary>
	private readonly List<ChatMessage> _messages = new();
	/// <summary>
	/// Bound two-way to the text field. It is cleared before the request goes out so the field
	/// empties at once, and SelectSuggestion writes a question into it before sending.
	/// </summary>
	private string _currentMessage;
	/// <summary>
	/// Set to true from the start of a send until the finally block or the completion chunk. While
	/// it is true, SendMessageAsync returns early, the input and restart button are disabled, and
	/// the cancel button replaces the send button.
	/// </summary>
	private bool _isTyping;
	/// <summary>
	/// Set to true while the service reports that a tool call is running, and cleared by the next
	/// text chunk and by the finally block. It only controls the extra "consulting data" bubble
	/// below the messages.
	/// </summary>
	private bool _isToolCallInProgress;
	/// <summary>
	/// Starts as null so that the first request opens a new conversation. It is then replaced by
	/// any non-empty id that a chunk carries, and ClearConversation resets it to null.
	/// </summary>
	private string _conversationId;
	/// <summary>
	/// Replaced with a new source on every send. Both CancelStream and Dispose cancel whichever
	/// source is current.
	/// </summary>
	private CancellationTokenSource _streamCts;
	private MudTextField<string> _messageField;
	private int _usedQueries;
	/// <summary>
	/// Keeps the value 100 until a usage response supplies the real limit, so the quota bar has a
	/// non-zero divisor before the load finishes.
	/// </summary>
	private int _maxDailyQueries = 100;
	/// <summary>
	/// Controls two things: whether the suggestions column is rendered, and whether the chat column
	/// takes 8 or 12 of the grid's 12 columns at medium width and above.
	/// </summary>
	private bool _isSuggestionsOpen = true;

	[Inject]
	private ISyrilixCopilotService CopilotService { get; set; }

	[Inject]
	private ISnackbar Snackbar { get; set; }

	#region Lifecycle

	/// <summary>
	/// The welcome message is added before the first await. Blazor renders once when
	/// OnInitializedAsync yields, so the greeting appears before the usage request returns.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		// Welcome message
		_messages.Add(new ChatMessage
		{
			Text = "¡Hola! Soy **Ada**, tu asistente inteligente de Syrilix ERP. 💎\n\n" +
				   "Podés preguntarme sobre:\n" +
				   "- 📊 **Ventas** del día, semana o mes\n" +
				   "- 🏆 **Productos** más vendidos\n" +
				   "- ⚠️ **Stock bajo** y alertas de inventario\n" +
				   "- 🏭 **Órdenes de producción** activas\n\n" +
				   "¿En qué puedo ayudarte?",
			IsUser = false,
			Timestamp = DateTime.Now
		});

		await LoadUsageAsync();
	}

	/// <summary>
	/// Copies the used count and the limit only when the response is non-null, reports success and
	/// has data. On any other result, or on an exception, the previous counter values stay in
	/// place.
	/// </summary>
	private async Task LoadUsageAsync()
	{
		try
		{
			var usageResponse = await CopilotService.GetUsageAsync();
			if (usageResponse != null && usageResponse.Status && usageResponse.Data != null)
			{
				_usedQueries = usageResponse.Data.Used;
				_maxDailyQueries = usageResponse.Data.Limit;
				// Routed through InvokeAsync because this method also runs fire-and-forget from
				// inside the streaming callback, not only from the lifecycle method.
				await InvokeAsync(StateHasChanged);
			}
		}
		catch
		{
			// Silently ignore loading errors for the indicators
		}
	}

	#endregion

	#region Chat Logic

	/// <summary>
	/// Sends one message and streams the reply. The method does not return until the service call
	/// has finished, been cancelled or failed, and the finally block then resets the typing flags
	/// no matter how it ended.
	/// </summary>
	private async Task SendMessageAsync()
	{
		// Rejects empty or whitespace-only input. It also rejects any send while a reply is still
		// streaming, which covers the Enter key because the send button itself is hidden during
		// typing.
		if (string.IsNullOrWhiteSpace(_currentMessage) || _isTyping)
			return;

		var messageText = _currentMessage.Trim();
		_currentMessage = string.Empty;

		// Add user message
		_messages.Add(new ChatMessage
		{
			Text = messageText,
			IsUser = true
		});

		// Add Ada's streaming response placeholder
		var adaMessage = new ChatMessage
		{
			Text = "",
			IsUser = false,
			IsStreaming = true
		};
		// The placeholder is kept in a local variable so the callback can append to this exact
		// object even if more messages are added to the list later.
		_messages.Add(adaMessage);

		_isTyping = true;
		_isToolCallInProgress = false;
		// Renders now so the user's bubble, the empty placeholder with its progress bar, and the
		// cancel button appear before the first chunk arrives.
		StateHasChanged();

		try
		{
			// A fresh source for each request, so cancelling one reply never affects a later one.
			_streamCts = new CancellationTokenSource();

			var request = new SendCopilotMessageRequest
			{
				Message = messageText,
				ConversationId = _conversationId,
			};

			// The service calls this callback once per chunk. The chunk's flags decide whether it
			// carries text, a tool-call signal, a conversation id or the end of the stream.
			await CopilotService.StreamMessageAsync(
				request,
				chunk =>
				{
					// The chunk callback may run outside the renderer's synchronization context,
					// so every state change and StateHasChanged call is queued through
					// InvokeAsync. The returned task is deliberately discarded.
					_ = InvokeAsync(() =>
					{
						// A tool-call chunk shows the "consulting" bubble and adds no text. Any
						// other chunk hides that bubble and appends its text, so "Hola" followed
						// by " mundo" builds up to "Hola mundo".
						if (chunk.ToolCallInProgress)
						{
							_isToolCallInProgress = true;
						}
						else
						{
							_isToolCallInProgress = false;
							adaMessage.Text += chunk.Text;
						}

						if (!string.IsNullOrEmpty(chunk.ConversationId))
						{
							_conversationId = chunk.ConversationId;
						}

						// The completion chunk ends the progress bar and re-enables the input
						// right away, even before the awaited service call returns to the finally
						// block. It also starts a usage refresh so the counter includes this
						// query.
						if (chunk.IsComplete)
						{
							adaMessage.IsStreaming = false;
							_isTyping = false;

							// Background refresh of usage/quotas
							_ = LoadUsageAsync();
						}

						StateHasChanged();
					});
				},
				_streamCts.Token
			);
		}
		catch (OperationCanceledException)
		{
			// Reached when CancelStream or Dispose cancels the token. The partial reply is kept,
			// and the italic note is appended after a blank line.
			adaMessage.Text += "\n\n*[Respuesta cancelada]*";
			adaMessage.IsStreaming = false;
		}
		catch (Exception ex)
		{
			// Any other failure replaces whatever partial text had arrived with a fixed error
			// message, and a snackbar is shown as well.
			adaMessage.Text = "Error al conectar con Ada. Verificá tu conexión.";
			adaMessage.IsStreaming = false;
			Snackbar.Add(Err.Net.SimpleStatusError, Severity.Error, ex.Message);
		}
		finally
		{
			// Runs after success, cancellation and error alike, so the input is always re-enabled
			// and the tool-call bubble always removed once the service call ends.
			_isTyping = false;
			_isToolCallInProgress = false;
			StateHasChanged();
		}
	}

	/// <summary>
	/// Enter alone sends the message, while Shift+Enter does not. Other keys are ignored.
	/// </summary>
	private async Task HandleKeyDown(KeyboardEventArgs e)
	{
		if (e.Key == "Enter" && !e.ShiftKey)
		{
			await SendMessageAsync();
		}
	}

	/// <summary>
	/// Cancels only the current request's source, and does nothing before the first send.
	/// </summary>
	private void CancelStream()
	{
		_streamCts?.Cancel();
	}

	/// <summary>
	/// Starts a new conversation. Dropping the id makes the next request open one on the service
	/// side. The restart button is disabled while _isTyping is true, so from the UI this never runs
	/// in the middle of a stream.
	/// </summary>
	private void ClearConversation()
	{
		_messages.Clear();
		_conversationId = null;
		_currentMessage = string.Empty;
		_isTyping = false;

		_messages.Add(new ChatMessage
		{
			Text = "¡Hola! Soy **Ada**, tu asistente inteligente de Syrilix ERP. 💎\n\n¿En qué puedo ayudarte?",
			IsUser = false,
			Timestamp = DateTime.Now
		});
	}

	/// <summary>
	/// Turns a small markdown subset into HTML for a MarkupString. The text is HTML-encoded first
	/// so its own angle brackets are shown literally, and only then are the tags added. Encoding
	/// leaves asterisks and hyphens alone, so the patterns below still match.
	/// </summary>
	private static string FormatMessage(string text)
	{
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		// Encode HTML first for safety
		text = WebUtility.HtmlEncode(text);

		// Bold: **text**
		text = Regex.Replace(text, @"\*\*(.+?)\*\*", "<strong>$1</strong>");
		// Italic: *text*
		text = Regex.Replace(text, @"\*(.+?)\*", "<em>$1</em>");
		// Bullet points: lines starting with "- "
		text = Regex.Replace(text, @"^- (.+)$", "• $1", RegexOptions.Multiline);
		// Numbered lists
		text = Regex.Replace(text, @"^(\d+)\. (.+)$", "$1. $2", RegexOptions.Multiline);
		// Line breaks
		text = text.Replace("\n", "<br />");

		// Order matters here. Bold must run before italic, or the single-asterisk pattern would
		// take "**x**" apart. Newlines are replaced last, because the Multiline anchors need real
		// line breaks. For example, "**Ventas**\n- hoy" becomes "<strong>Ventas</strong><br />•
		// hoy".
		return text;
	}

	/// <summary>
	/// Wired both to the lightbulb button in the header and to the close button in the panel, so
	/// either one can hide the panel and the lightbulb can bring it back.
	/// </summary>
	private void ToggleSuggestions()
	{
		_isSuggestionsOpen = !_isSuggestionsOpen;
	}

	/// <summary>
	/// Puts the question into the input and sends it as if the user had typed it. The same guards
	/// apply, so a click made while a reply is streaming is dropped.
	/// </summary>
	private async Task SelectSuggestion(string question)
	{
		_currentMessage = question;
		StateHasChanged();
		await SendMessageAsync();
	}

	#endregion

	#region Indicators

	/// <summary>
	/// Returns the share of the daily limit used, from 0 to 100. A limit of zero or less returns 0
	/// instead of dividing by it. For example, 35 of 50 gives 70, and 120 of 100 is capped at 100.
	/// </summary>
	private double GetQuotaPercentage()
	{
		if (_maxDailyQueries <= 0)
			return 0;
		return Math.Min(100, ((double)_usedQueries / _maxDailyQueries * 100));
	}

	/// <summary>
	/// Uses 90 or more as error, 70 or more as warning, and primary below that. For example, 35 of
	/// 50 gives 70 and shows the warning colour.
	/// </summary>
	private Color GetQuotaColor()
	{
		var pct = GetQuotaPercentage();
		if (pct >= 90)
			return Color.Error;
		if (pct >= 70)
			return Color.Warning;
		return Color.Primary;
	}

	#endregion

	#region Message Styles

	/// <summary>
	/// The reduced 4px corner sits on the bottom-right for the user and on the bottom-left for the
	/// assistant, so each bubble points toward its sender's side. Both kinds of bubble are limited
	/// to 75% of the row width.
	/// </summary>
	protected static string GetMessageStyle(bool isUser)
	{
		if (isUser)
			return "max-width: 75%; border-radius: 16px 16px 4px 16px; background: linear-gradient(135deg, #5E35B1, #7C4DFF); color: white;";
		else
			return "max-width: 75%; border-radius: 16px 16px 16px 4px; background-color: var(--mud-palette-surface);";
	}

	#endregion

	#region Dispose

	/// <summary>
	/// Cancels a reply that is still streaming, so its callback stops updating a component that has
	/// been removed, and then releases the last token source.
	/// </summary>
	public void Dispose()
	{
		_streamCts?.Cancel();
		_streamCts?.Dispose();
	}

	#endregion

	#region Markup

	/// <summary>
	/// Builds the whole page by hand. The sequence numbers must stay fixed for each source position
	/// so that Blazor's diff can match frames between renders. Inside loops, every iteration reuses
	/// the same numbers.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Each icon is inner SVG markup passed to MudIcon's Icon parameter.
		const string assistantIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 9l1.25-2.75L23 5l-2.75-1.25L19 1l-1.25 2.75L15 5l2.75 1.25L19 9zm-7.5.5L9 4 6.5 9.5 1 12l5.5 2.5L9 20l2.5-5.5L17 12l-5.5-2.5zM19 15l-1.25 2.75L15 19l2.75 1.25L19 23l1.25-2.75L23 19l-2.75-1.25L19 15z\"/>";
		const string userIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm0 2c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";
		const string lightbulbFilledIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 21c0 .5.4 1 1 1h4c.6 0 1-.5 1-1v-1H9v1zm3-19C8.1 2 5 5.1 5 9c0 2.4 1.2 4.5 3 5.7V17c0 .5.4 1 1 1h6c.6 0 1-.5 1-1v-2.3c1.8-1.3 3-3.4 3-5.7 0-3.9-3.1-7-7-7z\"/>";
		const string lightbulbOutlinedIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 21c0 .55.45 1 1 1h4c.55 0 1-.45 1-1v-1H9v1zm3-19C8.14 2 5 5.14 5 9c0 2.38 1.19 4.47 3 5.74V17c0 .55.45 1 1 1h6c.55 0 1-.45 1-1v-2.26c1.81-1.27 3-3.36 3-5.74 0-3.86-3.14-7-7-7zm2.85 11.1l-.85.6V16h-4v-2.3l-.85-.6C7.8 12.16 7 10.63 7 9c0-2.76 2.24-5 5-5s5 2.24 5 5c0 1.63-.8 3.16-2.15 4.1z\"/>";
		const string restartIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,5V2L8,6l4,4V7c3.31,0,6,2.69,6,6c0,2.97-2.17,5.43-5,5.91v2.02c3.95-0.49,7-3.85,7-7.93C20,8.58,16.42,5,12,5z\"/><path d=\"M6,13c0-1.65,0.67-3.15,1.76-4.24L6.34,7.34C4.9,8.79,4,10.79,4,13c0,4.08,3.05,7.44,7,7.93v-2.02 C8.17,18.43,6,15.97,6,13z\"/></g></g>";
		const string chatIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H4c-1.1 0-1.99.9-1.99 2L2 22l4-4h14c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zM6 9h12v2H6V9zm8 5H6v-2h8v2zm4-6H6V6h12v2z\"/>";
		const string stopIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 6h12v12H6z\"/>";
		const string sendIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M2.01 21L23 12 2.01 3 2 10l15 2-15 2z\"/>";
		const string closeIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";
		const string salesIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 3H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zM9 17H7v-5h2v5zm4 0h-2v-3h2v3zm0-5h-2v-2h2v2zm4 5h-2V7h2v10z\"/>";
		const string stockIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 2H4c-1 0-2 .9-2 2v3.01c0 .72.43 1.34 1 1.69V20c0 1.1 1.1 2 2 2h14c.9 0 2-.9 2-2V8.7c.57-.35 1-.97 1-1.69V4c0-1.1-1-2-2-2zm-5 12H9v-2h6v2zm5-7H4V4l16-.02V7z\"/>";
		const string productionIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M22,10v12H2V10l7-3v2l5-2l0,0l0,3H22z M17.2,8.5L18,2h3l0.8,6.5H17.2z M11,18h2v-4h-2V18z M7,18h2v-4H7V18z M17,14h-2v4h2 V14z\"/></g>";
		const string auditIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M16.54,11L13,7.46l1.41-1.41l2.12,2.12l4.24-4.24l1.41,1.41L16.54,11z M11,7H2v2h9V7z M21,13.41L19.59,12L17,14.59 L14.41,12L13,13.41L15.59,16L13,18.59L14.41,20L17,17.41L19.59,20L21,18.59L18.41,16L21,13.41z M11,15H2v2h9V15z\"/></g>";
		const string accentGradient = "background: linear-gradient(135deg, var(--mud-palette-primary), var(--mud-palette-tertiary));";
		const string columnStyle = "display: flex; flex-direction: column; height: 100%; transition: all 0.3s ease;";
		const string suggestionButtonStyle = "justify-content: flex-start; text-transform: none; text-align: left; padding: 4px 8px; font-size: 0.875rem;";

		// Uses its own sequence range starting at 500, so it does not collide with the main tree's
		// numbers even though it is called from two places.
		void AddAssistantAvatar(RenderTreeBuilder b)
		{
			b.OpenComponent<MudAvatar>(500);
			b.AddComponentParameter(501, "Color", Color.Primary);
			b.AddComponentParameter(502, "Size", Size.Small);
			b.AddComponentParameter(503, "Class", "mr-2 mt-1");
			b.AddComponentParameter(504, "Style", accentGradient);
			b.AddAttribute(505, "ChildContent", (RenderFragment)(avatar =>
			{
				avatar.OpenComponent<MudIcon>(506);
				avatar.AddComponentParameter(507, "Icon", assistantIcon);
				avatar.AddComponentParameter(508, "Size", Size.Small);
				avatar.CloseComponent();
			}));
			b.CloseComponent();
		}

		// Renders a heading and one button per suggestion. Each button shows its Label but sends
		// its Question, so "Ventas de este mes" sends "Resumen de ventas de este mes". The
		// sequence range starts at 600.
		void AddSuggestionGroup(RenderTreeBuilder b, string icon, string title, params (string Label, string Question)[] suggestions)
		{
			b.OpenElement(600, "div");

			b.OpenElement(601, "div");
			b.AddAttribute(602, "class", "d-flex align-center mb-1");
			b.OpenComponent<MudIcon>(603);
			b.AddComponentParameter(604, "Icon", icon);
			b.AddComponentParameter(605, "Size", Size.Small);
			b.AddComponentParameter(606, "Class", "mr-1");
			b.AddComponentParameter(607, "Color", Color.Primary);
			b.CloseComponent();
			b.OpenComponent<MudText>(608);
			b.AddComponentParameter(609, "Typo", Typo.subtitle2);
			b.AddComponentParameter(610, "Style", "font-weight: 600;");
			b.AddComponentParameter(611, "Color", Color.Primary);
			b.AddAttribute(612, "ChildContent", (RenderFragment)(text => text.AddContent(613, title)));
			b.CloseComponent();
			b.CloseElement();

			b.OpenElement(614, "div");
			b.AddAttribute(615, "class", "d-flex flex-column pl-1");
			foreach (var suggestion in suggestions)
			{
				// Copies the tuple fields into locals so that each click lambda captures the
				// values for its own suggestion.
				var question = suggestion.Question;
				var label = suggestion.Label;
				b.OpenComponent<MudButton>(616);
				b.AddComponentParameter(617, "Variant", Variant.Text);
				b.AddComponentParameter(618, "Color", Color.Default);
				b.AddComponentParameter(619, "Align", "Align.Left");
				b.AddComponentParameter(620, "FullWidth", true);
				b.AddComponentParameter(621, "Style", suggestionButtonStyle);
				b.AddComponentParameter(622, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectSuggestion(question)));
				b.AddAttribute(623, "ChildContent", (RenderFragment)(text => text.AddContent(624, label)));
				b.CloseComponent();
			}
			b.CloseElement();

			b.CloseElement();
		}

		builder.OpenComponent<MudContainer>(0);
		builder.AddComponentParameter(1, "MaxWidth", MaxWidth.ExtraLarge);
		builder.AddComponentParameter(2, "Class", "pa-4");
		builder.AddComponentParameter(3, "Style", "height: 85vh; display: flex; flex-direction: column;");
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(container =>
		{
			container.OpenComponent<MudGrid>(5);
			container.AddComponentParameter(6, "Style", "height: 100%; flex-wrap: nowrap;");
			container.AddAttribute(7, "ChildContent", (RenderFragment)(grid =>
			{
				// Chat column
				grid.OpenComponent<MudItem>(8);
				grid.AddComponentParameter(9, "xs", 12);
				// The chat column takes 8 of the grid's 12 columns beside the 4-column suggestions
				// panel, or all 12 when the panel is hidden.
				grid.AddComponentParameter(10, "md", _isSuggestionsOpen ? 8 : 12);
				grid.AddComponentParameter(11, "Style", columnStyle);
				grid.AddAttribute(12, "ChildContent", (RenderFragment)(chat =>
				{
					// Header
					chat.OpenElement(13, "div");
					chat.AddAttribute(14, "class", "d-flex align-center justify-center mb-4");
					chat.OpenElement(15, "div");
					chat.OpenComponent<MudText>(16);
					chat.AddComponentParameter(17, "Typo", Typo.h4);
					chat.AddComponentParameter(18, "Style", "font-weight: 700; background: linear-gradient(45deg, var(--mud-palette-primary), var(--mud-palette-tertiary)); -webkit-background-clip: text; -webkit-text-fill-color: transparent;");
					chat.AddAttribute(19, "ChildContent", (RenderFragment)(text => text.AddContent(20, "Ada")));
					chat.CloseComponent();
					chat.OpenComponent<MudText>(21);
					chat.AddComponentParameter(22, "Typo", Typo.subtitle2);
					chat.AddComponentParameter(23, "Color", Color.Secondary);
					chat.AddAttribute(24, "ChildContent", (RenderFragment)(text => text.AddContent(25, "Copilot de Syrilix ERP")));
					chat.CloseComponent();
					chat.CloseElement();
					chat.OpenComponent<MudSpacer>(26);
					chat.CloseComponent();
					chat.OpenComponent<MudTooltip>(27);
					chat.AddComponentParameter(28, "Text", "Preguntas sugeridas");
					chat.AddAttribute(29, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(30);
						tooltip.AddComponentParameter(31, "Icon", _isSuggestionsOpen ? lightbulbFilledIcon : lightbulbOutlinedIcon);
						tooltip.AddComponentParameter(32, "Color", _isSuggestionsOpen ? Color.Warning : Color.Default);
						tooltip.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleSuggestions));
						tooltip.CloseComponent();
					}));
					chat.CloseComponent();
					chat.OpenComponent<MudTooltip>(34);
					chat.AddComponentParameter(35, "Text", "Nueva conversación");
					chat.AddAttribute(36, "ChildContent", (RenderFragment)(tooltip =>
					{
						tooltip.OpenComponent<MudIconButton>(37);
						tooltip.AddComponentParameter(38, "Icon", restartIcon);
						tooltip.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearConversation));
						// Disabled while typing, so the conversation cannot be cleared while the
						// streaming callback is still writing into a placeholder.
						tooltip.AddComponentParameter(40, "Disabled", _isTyping);
						tooltip.CloseComponent();
					}));
					chat.CloseComponent();
					chat.CloseElement();

					// Messages
					chat.OpenComponent<MudPaper>(41);
					chat.AddComponentParameter(42, "Class", "flex-grow-1 pa-3 overflow-auto");
					// The height subtracts the space taken by the input, quota and footer rows
					// below, so the message list scrolls inside its own box.
					chat.AddComponentParameter(43, "Style", "background-color: var(--mud-palette-background-gray); border-radius: 12px; height: calc(100% - 130px);");
					chat.AddComponentParameter(44, "Elevation", 0);
					chat.AddAttribute(45, "ChildContent", (RenderFragment)(list =>
					{
						// Rendered on every StateHasChanged, so text appended to a streaming
						// message shows up on the next render with no extra bookkeeping.
						foreach (var message in _messages)
						{
							list.OpenElement(46, "div");
							list.AddAttribute(47, "class", "d-flex mb-3 " + (message.IsUser ? "justify-end" : "justify-start"));

							if (!message.IsUser)
							{
								AddAssistantAvatar(list);
							}

							list.OpenComponent<MudPaper>(48);
							list.AddComponentParameter(49, "Class", "pa-3");
							list.AddComponentParameter(50, "Style", GetMessageStyle(message.IsUser));
							list.AddComponentParameter(51, "Elevation", 1);
							list.AddAttribute(52, "ChildContent", (RenderFragment)(bubble =>
							{
								bubble.OpenComponent<MudText>(53);
								bubble.AddComponentParameter(54, "Typo", Typo.body1);
								bubble.AddComponentParameter(55, "Style", "white-space: pre-wrap;");
								// MarkupString inserts the text as raw HTML. What gets rendered
								// therefore depends on FormatMessage having encoded the text
								// before it added its own tags.
								bubble.AddAttribute(56, "ChildContent", (RenderFragment)(text => text.AddContent(57, new MarkupString(FormatMessage(message.Text)))));
								bubble.CloseComponent();

								// The thin progress bar stays under the assistant bubble until the
								// completion chunk, a cancellation or an error clears IsStreaming.
								if (message.IsStreaming)
								{
									bubble.OpenComponent<MudProgressLinear>(58);
									bubble.AddComponentParameter(59, "Color", Color.Primary);
									bubble.AddComponentParameter(60, "Indeterminate", true);
									bubble.AddComponentParameter(61, "Class", "mt-2");
									bubble.AddComponentParameter(62, "Style", "height: 2px;");
									bubble.CloseComponent();
								}

								bubble.OpenComponent<MudText>(63);
								bubble.AddComponentParameter(64, "Typo", Typo.caption);
								bubble.AddComponentParameter(65, "Class", "mt-1");
								bubble.AddComponentParameter(66, "Style", "opacity: 0.5; text-align: right;");
								bubble.AddAttribute(67, "ChildContent", (RenderFragment)(text => text.AddContent(68, message.Timestamp.ToString("HH:mm"))));
								bubble.CloseComponent();
							}));
							list.CloseComponent();

							if (message.IsUser)
							{
								list.OpenComponent<MudAvatar>(69);
								list.AddComponentParameter(70, "Color", Color.Secondary);
								list.AddComponentParameter(71, "Size", Size.Small);
								list.AddComponentParameter(72, "Class", "ml-2 mt-1");
								list.AddAttribute(73, "ChildContent", (RenderFragment)(avatar =>
								{
									avatar.OpenComponent<MudIcon>(74);
									avatar.AddComponentParameter(75, "Icon", userIcon);
									avatar.AddComponentParameter(76, "Size", Size.Small);
									avatar.CloseComponent();
								}));
								list.CloseComponent();
							}

							list.CloseElement();
						}

						// Drawn after all the messages, as a separate bubble, only while the
						// service is reporting a tool call.
						if (_isToolCallInProgress)
						{
							list.OpenElement(77, "div");
							list.AddAttribute(78, "class", "d-flex mb-3 justify-start");
							AddAssistantAvatar(list);
							list.OpenComponent<MudPaper>(79);
							list.AddComponentParameter(80, "Class", "pa-3");
							list.AddComponentParameter(81, "Elevation", 1);
							list.AddComponentParameter(82, "Style", "border-radius: 12px; background-color: var(--mud-palette-surface);");
							list.AddAttribute(83, "ChildContent", (RenderFragment)(bubble =>
							{
								bubble.OpenElement(84, "div");
								bubble.AddAttribute(85, "class", "d-flex align-center");
								bubble.OpenComponent<MudProgressCircular>(86);
								bubble.AddComponentParameter(87, "Color", Color.Info);
								bubble.AddComponentParameter(88, "Size", Size.Small);
								bubble.AddComponentParameter(89, "Indeterminate", true);
								bubble.AddComponentParameter(90, "Class", "mr-2");
								bubble.CloseComponent();
								bubble.OpenComponent<MudText>(91);
								bubble.AddComponentParameter(92, "Typo", Typo.body2);
								bubble.AddComponentParameter(93, "Color", Color.Secondary);
								bubble.AddAttribute(94, "ChildContent", (RenderFragment)(text => text.AddMarkupContent(95, "<em>Consultando datos del sistema...</em>")));
								bubble.CloseComponent();
								bubble.CloseElement();
							}));
							list.CloseComponent();
							list.CloseElement();
						}
					}));
					chat.CloseComponent();

					// Input
					chat.OpenElement(96, "div");
					chat.AddAttribute(97, "class", "d-flex align-center mt-3 gap-2");
					chat.OpenComponent<MudTextField<string>>(98);
					chat.AddComponentParameter(99, "Placeholder", "Preguntale a Ada...");
					chat.AddComponentParameter(100, "Variant", Variant.Outlined);
					chat.AddComponentParameter(101, "Adornment", Adornment.Start);
					chat.AddComponentParameter(102, "AdornmentIcon", chatIcon);
					chat.AddComponentParameter(103, "FullWidth", true);
					// The field is disabled while typing, so the only way to interrupt a reply is
					// the cancel button rendered next to it.
					chat.AddComponentParameter(104, "Disabled", _isTyping);
					chat.AddComponentParameter(105, "OnKeyDown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleKeyDown));
					// Immediate pushes every keystroke into _currentMessage, so the send button's
					// Disabled state and the Enter handler always see the text currently typed.
					chat.AddComponentParameter(106, "Immediate", true);
					chat.AddComponentParameter(107, "Style", "border-radius: 24px;");
					chat.AddComponentParameter(108, "Margin", Margin.Dense);
					chat.AddComponentParameter(109, "Value", _currentMessage);
					chat.AddComponentParameter(110, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _currentMessage = value));
					chat.AddComponentReferenceCapture(111, field => _messageField = (MudTextField<string>)field);
					chat.CloseComponent();

					// Only one of the two buttons is rendered at a time: cancel while a reply is
					// streaming, and send otherwise.
					if (_isTyping)
					{
						chat.OpenComponent<MudTooltip>(112);
						chat.AddComponentParameter(113, "Text", "Cancelar");
						chat.AddAttribute(114, "ChildContent", (RenderFragment)(tooltip =>
						{
							tooltip.OpenComponent<MudFab>(115);
							tooltip.AddComponentParameter(116, "Color", Color.Error);
							tooltip.AddComponentParameter(117, "Size", Size.Small);
							tooltip.AddComponentParameter(118, "StartIcon", stopIcon);
							tooltip.AddComponentParameter(119, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelStream));
							tooltip.CloseComponent();
						}));
						chat.CloseComponent();
					}
					else
					{
						chat.OpenComponent<MudTooltip>(120);
						chat.AddComponentParameter(121, "Text", "Enviar");
						chat.AddAttribute(122, "ChildContent", (RenderFragment)(tooltip =>
						{
							tooltip.OpenComponent<MudFab>(123);
							tooltip.AddComponentParameter(124, "Color", Color.Primary);
							tooltip.AddComponentParameter(125, "Size", Size.Small);
							tooltip.AddComponentParameter(126, "StartIcon", sendIcon);
							tooltip.AddComponentParameter(127, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendMessageAsync));
							// The send button is disabled for empty or whitespace-only input,
							// which is the same test SendMessageAsync applies.
							tooltip.AddComponentParameter(128, "Disabled", string.IsNullOrWhiteSpace(_currentMessage));
							tooltip.AddComponentParameter(129, "Style", accentGradient);
							tooltip.CloseComponent();
						}));
						chat.CloseComponent();
					}
					chat.CloseElement();

					// Quota
					chat.OpenElement(130, "div");
					chat.AddAttribute(131, "class", "d-flex align-center justify-space-between mt-1 px-3");
					chat.OpenComponent<MudText>(132);
					chat.AddComponentParameter(133, "Typo", Typo.caption);
					chat.AddComponentParameter(134, "Style", "opacity: 0.6; font-size: 0.75rem;");
					chat.AddAttribute(135, "ChildContent", (RenderFragment)(text =>
					{
						text.AddContent(136, "Consultas de hoy: ");
						text.OpenElement(137, "strong");
						text.AddAttribute(138, "style", "color: var(--mud-palette-primary);");
						text.AddContent(139, _usedQueries);
						text.CloseElement();
						text.AddContent(140, " / ");
						text.AddContent(141, _maxDailyQueries);
					}));
					chat.CloseComponent();
					chat.OpenElement(142, "div");
					chat.AddAttribute(143, "class", "d-flex align-center");
					chat.AddAttribute(144, "style", "width: 120px;");
					chat.OpenComponent<MudProgressLinear>(145);
					// Both the colour and the bar width are recomputed on every render from the
					// two counters.
					chat.AddComponentParameter(146, "Color", GetQuotaColor());
					chat.AddComponentParameter(147, "Value", GetQuotaPercentage());
					chat.AddComponentParameter(148, "Style", "height: 6px; border-radius: 3px;");
					chat.CloseComponent();
					chat.CloseElement();
					chat.CloseElement();

					// Footer
					chat.OpenComponent<MudText>(149);
					chat.AddComponentParameter(150, "Typo", Typo.caption);
					chat.AddComponentParameter(151, "Align", Align.Center);
					chat.AddComponentParameter(152, "Class", "mt-2");
					chat.AddComponentParameter(153, "Style", "opacity: 0.4;");
					chat.AddAttribute(154, "ChildContent", (RenderFragment)(text => text.AddContent(155, "Ada · Copilot de Syrilix ERP · Powered by Gemini")));
					chat.CloseComponent();
				}));
				grid.CloseComponent();

				// Suggestions panel
				if (_isSuggestionsOpen)
				{
					grid.OpenComponent<MudItem>(156);
					grid.AddComponentParameter(157, "xs", 12);
					grid.AddComponentParameter(158, "md", 4);
					grid.AddComponentParameter(159, "Style", columnStyle);
					grid.AddComponentParameter(160, "Class", "pl-4");
					grid.AddAttribute(161, "ChildContent", (RenderFragment)(panel =>
					{
						panel.OpenComponent<MudPaper>(162);
						panel.AddComponentParameter(163, "Outlined", true);
						panel.AddComponentParameter(164, "Class", "pa-4 flex-grow-1 overflow-auto d-flex flex-column");
						panel.AddComponentParameter(165, "Style", "border-radius: 12px; background-color: var(--mud-palette-surface); max-height: 100%;");
						panel.AddComponentParameter(166, "Elevation", 0);
						panel.AddAttribute(167, "ChildContent", (RenderFragment)(content =>
						{
							content.OpenElement(168, "div");
							content.AddAttribute(169, "class", "d-flex align-center mb-3");
							content.OpenComponent<MudIcon>(170);
							content.AddComponentParameter(171, "Icon", lightbulbFilledIcon);
							content.AddComponentParameter(172, "Color", Color.Warning);
							content.AddComponentParameter(173, "Class", "mr-2");
							content.CloseComponent();
							content.OpenComponent<MudText>(174);
							content.AddComponentParameter(175, "Typo", Typo.h6);
							content.AddComponentParameter(176, "Style", "font-weight: 600;");
							content.AddAttribute(177, "ChildContent", (RenderFragment)(text => text.AddContent(178, "Consultas Recomendadas")));
							content.CloseComponent();
							content.OpenComponent<MudSpacer>(179);
							content.CloseComponent();
							content.OpenComponent<MudIconButton>(180);
							content.AddComponentParameter(181, "Icon", closeIcon);
							content.AddComponentParameter(182, "Size", Size.Small);
							content.AddComponentParameter(183, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleSuggestions));
							content.CloseComponent();
							content.CloseElement();

							content.OpenComponent<MudText>(184);
							content.AddComponentParameter(185, "Typo", Typo.body2);
							content.AddComponentParameter(186, "Color", Color.Secondary);
							content.AddComponentParameter(187, "Class", "mb-4");
							content.AddAttribute(188, "ChildContent", (RenderFragment)(text => text.AddContent(189, "Hacé click en cualquier pregunta para enviarla directamente al chat de Ada:")));
							content.CloseComponent();

							content.OpenElement(190, "div");
							content.AddAttribute(191, "class", "d-flex flex-column gap-3 flex-grow-1 overflow-y-auto");

							// The groups are separated by dividers. Each tuple is a pair of a
							// button label and the question that gets sent.
							AddSuggestionGroup(content, salesIcon, "Reportes de Ventas",
								("Ventas de hoy", "Ventas de hoy"),
								("Ventas de este mes", "Resumen de ventas de este mes"),
								("Ventas del mes anterior", "Ventas del mes anterior"));

							content.OpenComponent<MudDivider>(192);
							content.CloseComponent();

							AddSuggestionGroup(content, stockIcon, "Productos y Stock",
								("Top 5 productos más vendidos", "Top 5 productos más vendidos"),
								("Productos con stock bajo", "Productos con stock bajo"));

							content.OpenComponent<MudDivider>(193);
							content.CloseComponent();

							AddSuggestionGroup(content, productionIcon, "Producción",
								("Órdenes de producción activas", "Estado de órdenes de producción"));

							content.OpenComponent<MudDivider>(194);
							content.CloseComponent();

							AddSuggestionGroup(content, auditIcon, "Auditoría y Control",
								("Cambios de precios de hoy", "¿Hubo algún cambio de precio hoy?"),
								("Auditar ventas por vendedor", "Auditar resumen de ventas por vendedor de este mes"),
								("Ventas a pérdida o márgenes negativos", "Ventas a pérdida o productos con márgenes de ganancia inconsistentes o negativos"),
								("Posibles productos duplicados", "Detectar productos duplicados"));

							content.CloseElement();
						}));
						panel.CloseComponent();
					}));
					grid.CloseComponent();
				}
			}));
			container.CloseComponent();
		}));
		builder.CloseComponent();
	}

	#endregion

	#region Data Model

	/// <summary>
	/// A mutable record for one bubble. Text and IsStreaming change during streaming, and the view
	/// reads them again on each render.
	/// </summary>
	private class ChatMessage
	{
		public string Text { get; set; } = string.Empty;
		public bool IsUser { get; set; }
		public bool IsStreaming { get; set; }
		/// <summary>
		/// Set when the object is created, so an assistant bubble shows the time its request
		/// started, not the time the reply finished.
		/// </summary>
		public DateTime Timestamp { get; set; } = DateTime.Now;
	}

	#endregion
}

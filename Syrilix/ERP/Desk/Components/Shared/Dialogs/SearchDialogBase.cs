/*
 * Provides a reusable MudBlazor dialog that searches as the user types and closes with the chosen
 * item. Setting SearchTerm starts a debounced search. Terms shorter than three characters that are
 * not integers clear the results. Any other term waits 350 ms, then the derived class's DoSearch
 * fills Items. Arrow keys move SelectedItem through Items, Enter or a row click closes the dialog
 * with it, and Escape cancels. One CancellationTokenSource is shared so a newer term or disposal
 * drops the pending search.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace Syrilix.ERP.Desk.Components.Shared.Dialogs;

/// <summary>Dialog buscar con estado y patrón.</summary>
public abstract class SearchDialogBase<TItem> : ComponentBase, IDisposable
    where TItem : class
{
    [CascadingParameter]
    protected MudBlazor.IMudDialogInstance MudDialog { get; set; } = default!;

    [Inject]
    protected IJSRuntime JSRuntime { get; set; } = default!;

    private string _searchTerm = "";
    /// <summary>
    /// Holds the token of the latest pending search; each new term cancels the previous one, so
    /// only the last term typed within 350 ms reaches DoSearch.
    /// </summary>
    private CancellationTokenSource? _searchCts;

    protected string SearchTerm
    {
        get => _searchTerm;
        set
        {
            // Equal values are ignored so rebinding the same text does not restart the search; the
            // handler is fire-and-forget, so the setter returns immediately.
            if (_searchTerm == value)
                return;

            _searchTerm = value;
            _ = OnSearchTermChanged();
        }
    }

    [Parameter]
    public string? InitialSearchTerm { get; set; }

    protected MudTextField<string> SearchInput = default!;

    protected List<TItem> Items { get; set; } = new();

    public TItem? SelectedItem { get; set; } = null;

    protected bool IsLoading { get; set; }

    protected override void OnInitialized()
    {
        if (!string.IsNullOrEmpty(InitialSearchTerm))
        {
            // Assigning through the property starts the same debounced search as typing would.
            SearchTerm = InitialSearchTerm;
        }
    }

    public async Task FocusSearchInputAsync(int delayMs = 50, bool selectAll = false)
    {
        try
        {
            if (SearchInput is not null)
            {
                await SearchInput.FocusAsync();
            }
            // uiHelpers.focusElement(selector, delayMs, selectAll)
            await JSRuntime.InvokeVoidAsync("uiHelpers.focusElement", ".search-dialog-input input, #contact-search-input input", delayMs, selectAll);
        }
        catch { }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await Task.Delay(100);
            await FocusSearchInputAsync(0);
        }
    }

    private async Task OnSearchTermChanged()
    {
        var trimmed = SearchTerm?.Trim() ?? "";

        // For example "ab" clears the list, "12" still searches because it parses as an integer,
        // and "abc" searches.
        if (trimmed.Length < 3 && !int.TryParse(trimmed, out _))
        {
            _searchCts?.Cancel();
            Items.Clear();
            SelectedItem = null;
            StateHasChanged();
            return;
        }

        _searchCts?.Cancel();
        _searchCts = new CancellationTokenSource();

        try
        {
            // A newer term cancels this token, so the delay throws TaskCanceledException, which
            // the catch swallows so the older search never runs.
            await Task.Delay(350, _searchCts.Token);
            SelectedItem = null; // ← previene error de MudTable con dropdown.

            await DoSearch();
        }
        catch (TaskCanceledException)
        {
        }
        finally
        {
            // Focus returns to the input after every attempt, whether it searched or was
            // cancelled.
            await FocusSearchInputAsync(0);
        }
    }

    protected abstract Task DoSearch();

    protected async Task HandleKeyDown(KeyboardEventArgs e)
    {
        if (e.Key == "ArrowDown")
            NavigateTable(1);
        else if (e.Key == "ArrowUp")
            NavigateTable(-1);
        else if (e.Key == "Enter")
        {
            if (SelectedItem is not null)
                SubmitSelected();
            else if (Items.Count == 1)
            {
                SelectedItem = Items[0];
                SubmitSelected();
            }
            else
                await DoSearch();
        }
        else if (e.Key == "Escape")
            Cancel();
    }

    private void NavigateTable(int direction)
    {
        if (!Items.Any())
            return;

        var currentIndex = SelectedItem is not null
            ? Items.IndexOf(SelectedItem)
            : -1;

        // With three items and none selected, ArrowDown gives index 0; at either end the move is
        // ignored, with no wraparound.
        var newIndex = currentIndex + direction;
        if (newIndex >= 0 && newIndex < Items.Count)
        {
            SelectedItem = Items[newIndex];
            StateHasChanged();
            _ = ScrollToSelected();
        }
    }

    private async Task ScrollToSelected()
    {
        await JSRuntime.InvokeVoidAsync("uiHelpers.scrollToSelectedRow", ".tabla-busqueda");
    }

    protected void OnRowClick(TableRowClickEventArgs<TItem> args)
    {
        SelectedItem = args.Item;
        SubmitSelected();
    }

    protected string SelectedRowClassFunc(TItem item, int rowNumber)
    {
        // TItem is a reference type, so this compares by reference: an equal but distinct instance
        // is not highlighted.
        if (item == SelectedItem)
            return "selected-row";
        return string.Empty;
    }

    protected void SubmitSelected()
    {
        if (SelectedItem is not null)
            MudDialog.Close(DialogResult.Ok(SelectedItem));
    }

    protected void Cancel() => MudDialog.Cancel();

    public void Dispose()
    {
        // Cancels any pending delay before disposing so it cannot run DoSearch on a disposed
        // component.
        _searchCts?.Cancel();
        _searchCts?.Dispose();
    }
}

/*
 * Holds the open POS sale tabs as a list of sessions plus the index of the active one, and mirrors
 * the list into a draft store under one key so it can be reloaded. InitializeAsync loads the saved
 * list once. Each mutating method then saves the list and raises OnChange.
 */
using Syrilix.ERP.Desk.Components.Pages.Sales;
using Syrilix.ERP.Desk.Services.State;
using Syrilix.ERP.Models.Sale;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Syrilix.ERP.Desk.Services.Pos;

public class PosStateContainer
{
    private readonly FormDraftManager _draftManager;
    private const string DRAFT_KEY = "pos_sessions";

    public PosStateContainer(FormDraftManager draftManager) => _draftManager = draftManager;

    public List<PosSession> Sessions { get; private set; } = [];
    public int ActiveSessionIndex { get; set; } = 0;
    public bool IsInitialized { get; set; } = false;

    /// <summary>
    /// Falls back to the first session when the index is out of range. When the list is empty, it
    /// creates and appends a default session without saving or raising OnChange.
    /// </summary>
    public PosSession ActiveSession =>
        Sessions.Count > 0 && ActiveSessionIndex >= 0 && ActiveSessionIndex < Sessions.Count
            ? Sessions[ActiveSessionIndex]
            : (Sessions.Count > 0 ? Sessions[0] : CreateDefaultSession());

    public event Action? OnChange;

    public async Task InitializeAsync()
    {
        if (IsInitialized) return;

        var loaded = await _draftManager.LoadDraftAsync<List<PosSession>>(DRAFT_KEY);
        if (loaded != null && loaded.Count > 0)
        {
            Sessions = loaded;
            // Keeps the index inside the loaded list; for example, index 4 with 3 loaded sessions
            // becomes 2.
            ActiveSessionIndex = Math.Clamp(ActiveSessionIndex, 0, Sessions.Count - 1);
        }
        IsInitialized = true;
        NotifyStateChanged();
    }

    public void AddNewSession(string? title = null)
    {
        var tabName = title ?? $"Venta {Sessions.Count + 1}";
        Sessions.Add(new PosSession { TabName = tabName });
        ActiveSessionIndex = Sessions.Count - 1;
        SaveState();
        NotifyStateChanged();
    }

    /// <summary>
    /// Example with [A, B, C] and C active at index 2: closing 0 leaves [B, C] and shifts the index
    /// to 1, still C, while closing 2 leaves [A, B] and moves the index to 1. A lone session is
    /// replaced by a fresh one rather than removed.
    /// </summary>
    public void CloseSession(int index)
    {
        if (Sessions.Count > 1)
        {
            if (index >= 0 && index < Sessions.Count)
            {
                Sessions.RemoveAt(index);
                if (ActiveSessionIndex > index)
                {
                    ActiveSessionIndex--;
                }
                else if (ActiveSessionIndex >= Sessions.Count)
                {
                    ActiveSessionIndex = Sessions.Count - 1;
                }
            }
        }
        else
        {
            // Si es la única sesión, la limpiamos en lugar de cerrarla
            Sessions[0] = new PosSession { TabName = "Venta 1" };
            ActiveSessionIndex = 0;
        }

        SaveState();
        NotifyStateChanged();
    }

    public void ResetActiveSession()
    {
        // Clears the existing session object in place and keeps its TabName, so anything holding a
        // reference to it sees the reset values.
        var session = ActiveSession;
        session.SaleItems.Clear();
        session.Totals = new PosTotals();
        session.CurrentClient = new PosClient();
        session.SaleOrderId = null;
        session.DeliveryNoteId = null;
        session.TicketId = null;
        session.PastryOrderId = null;
        session.PrepaidAmount = 0;
        session.DiscountComment = string.Empty;
        session.SelectedRowIndex = -1;
        session.IsGridFocused = false;
        session.InputProductId = Guid.Empty;
        session.InputProductCode = string.Empty;
        session.InputProductDesc = string.Empty;
        session.InputQuantity = 1;
        session.InputPrice = 0;

        SaveState();
        NotifyStateChanged();
    }

    public void SaveState()
    {
        _draftManager.SetDraft(DRAFT_KEY, Sessions);
    }

    public void ClearAll()
    {
        Sessions = [new PosSession { TabName = "Venta 1" }];
        ActiveSessionIndex = 0;
        // The draft is removed rather than saved, so the store holds no sessions until the next
        // SaveState.
        _draftManager.RemoveDraft(DRAFT_KEY);
        NotifyStateChanged();
    }

    private PosSession CreateDefaultSession()
    {
        var session = new PosSession { TabName = "Venta 1" };
        Sessions.Add(session);
        return session;
    }

    private void NotifyStateChanged() => OnChange?.Invoke();
}

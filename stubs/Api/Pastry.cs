// Stand-in for the Syrilix ERP API, which this repository doesn't hold: a new pastry order (POST pastryorder) is kept
// as it was sent, with the id (orderId), the number and the pending status the API gives it; its reads, search,
// status and completion are the store's own (Store.cs).
using System.Globalization;
using System.Text.Json.Nodes;

namespace Syrilix.Stub;

public static class Pastry
{
    private const string Orders = "pastryorder";

    public static bool Handles(Req r) => r.Method == "POST" && r.Segs.Count == 1;

    /// <summary>POST pastryorder: the order numbered after the stored ones, pending; answers its id.</summary>
    public static Reply Create(Req r, Store s)
    {
        var body = r.Body as JsonObject ?? new JsonObject();
        body["orderId"] = null;
        body["orderNumber"] = (s.Coll(Orders).Count + 1).ToString("D6", CultureInfo.InvariantCulture);
        body["status"] = "Pending";
        return Reply.Ok(s.Add(Orders, body).Id);
    }
}

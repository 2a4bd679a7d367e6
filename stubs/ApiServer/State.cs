// Stand-in state of the app's web API: the seed read from data.json and what the requests change,
// kept in memory for as long as the server runs.
using System.Security.Cryptography;
using System.Text.Json;
using BelriTroApiModels.Constants;
using BelriTroApiModels.Models.CommonModels;
using BelriTroApiModels.Models.ViewModels;

namespace ApiServer;

/// <summary>
/// Holds the server's state in memory. The constructor deserializes Data from the embedded resource
/// ApiServer.data.json and loads the RSA token key from its PEM text. It sets every car's entry
/// time to the current minute, with seconds dropped, less its MinutesAgo, and gives each account
/// that has a plate a LicensePlate with a fresh id. Plates are four space-separated parts, and
/// class numbers and numbers compare after leading zeros are stripped. Each session is filed under
/// both its token and its refresh token, and EndSessions drops both entries for every session of
/// the account. A fee charges the stay minus ticket minutes and reports the waived part as the
/// service toll. Completing an order checks the car out if it has not been already, marks the
/// unpaid records it names as paid and puts the payment first in the account's history.
/// </summary>
public class Data
{
    public string AppVersion { get; set; }
    public string GuestUserName { get; set; }
    public string GuestPassword { get; set; }
    public double SearchRadiusMeters { get; set; }
    public string TaxRate { get; set; }
    public string TokenShopId { get; set; }
    public string TokenPrivateKey { get; set; }
    public List<string> RefusedCards { get; set; }
    public double WalletLimit { get; set; }
    public string Image { get; set; }
    public List<Parking> Parkings { get; set; }
    public List<Car> Cars { get; set; }
    public List<Unpaid> Unpaid { get; set; }
    public List<Account> Accounts { get; set; }
    public List<HelpMeContactItem> ContactItems { get; set; }
    public List<PushHistory> Notifications { get; set; }
}

public class Parking
{
    public int Id { get; set; }
    public string Name { get; set; }
    public double Lat { get; set; }
    public double Lon { get; set; }
    public double Rate { get; set; }
    public int UnitMinutes { get; set; }
    public int FreeMinutes { get; set; }
    public double MaxFee { get; set; }
    public bool Support { get; set; }
    public bool Maintenance { get; set; }
    public string MaintenanceMessage { get; set; }
    public int ProductId { get; set; }
    public string InvoiceName { get; set; }
    public string InvoiceNumber { get; set; }
    public string FeeTableUrl { get; set; }
    public Dictionary<string, int> Tickets { get; set; } = new();
    public string TimeSearchGuide { get; set; }
}

public class Car
{
    public string Key { get; set; }
    public int ParkingId { get; set; }
    /// <summary>"品川 300 あ 1234"</summary>
    public string Plate { get; set; }
    public int MinutesAgo { get; set; }
    public bool Monthly { get; set; }
    public bool ServiceTicket { get; set; }
    public string Image { get; set; }
    public DateTime Entered;
    public DateTime? Checkout;
    public List<string> UsedTickets = new();
    public int TicketMinutes;
}

public class Unpaid
{
    public int Id { get; set; }
    public int ParkingId { get; set; }
    public string Plate { get; set; }
    public DateTime Entered { get; set; }
    public DateTime Exited { get; set; }
    public float Amount { get; set; }
    public bool Rental { get; set; }
    public bool Paid;
}

public class Account
{
    public long Id { get; set; }
    public string Mail { get; set; }
    public string Plate { get; set; }
    public LicensePlate Vehicle;
    public List<Card> Cards = new();
    public List<GetPaymentHistory> History = new();
    public HashSet<string> DeviceTokens = new();
}

public class Card
{
    public string Seq, No, Expire, Holder;
}

public class Session
{
    public long AccountId;
    public string Token, RefreshToken;
}

public class Order
{
    public long Id;
    public string Status = GmoStatusCode.Processing, Method, AccessId, PayToken;
    public double Amount;
    public Parking Parking;
    public Car Car;
    public int[] UnpaidIds;
    public Account Account;
}

public class State
{
    public Data Data;
    public Dictionary<string, Session> Sessions = new(), Refresh = new();
    /// <summary>Codes waiting for confirmation: "reg:MAIL", "login:ID" or "change:ID" → (mail, code).</summary>
    public Dictionary<string, (string Mail, string Code)> Codes = new();
    public Dictionary<string, Card> CardTokens = new();
    public Dictionary<long, Order> Orders = new();
    public HashSet<string> GuestDeviceTokens = new();
    public RSA TokenKey = RSA.Create();
    long _nextId = 100;

    public State()
    {
        using var stream = typeof(State).Assembly.GetManifestResourceStream("ApiServer.data.json");
        Data = JsonSerializer.Deserialize<Data>(stream, JsonSerializerOptions.Web);
        TokenKey.ImportFromPem(Data.TokenPrivateKey);
        var now = DateTime.Now;
        now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMinute));
        Data.Cars.ForEach(c => c.Entered = now.AddMinutes(-c.MinutesAgo));
        Data.Accounts.ForEach(a => a.Vehicle = a.Plate == null ? null : NewPlate(a.Plate));
    }

    public long NextId() => ++_nextId;

    public static string[] Parts(string plate) => plate.Split(' ');

    public static bool SamePlate(string plate, string place, string classNumber, string kana, string number)
    {
        var p = Parts(plate);
        return p[0] == place && Trim(p[1]) == Trim(classNumber) && p[2] == kana && Trim(p[3]) == Trim(number);
    }

    public static string Trim(string number) => (number ?? "").TrimStart('0') is var n && n != "" ? n : "0";

    /// <summary>Plate number as it is shown on the plate: "・・12", "12-34".</summary>
    public static string Display(string number) => number.Length == 4 ? number[..2] + "-" + number[2..] : number.PadLeft(4, '・');

    public LicensePlate NewPlate(string plate)
    {
        var p = Parts(plate);
        return new LicensePlate { Id = NextId(), Place = p[0], ClassNumber = p[1], Kana = p[2], Number = p[3], S3Key = "", ImageKey = "" };
    }

    public Session NewSession(long accountId)
    {
        var s = new Session { AccountId = accountId, Token = Guid.NewGuid().ToString("N"), RefreshToken = Guid.NewGuid().ToString("N") };
        Sessions[s.Token] = s;
        Refresh[s.RefreshToken] = s;
        return s;
    }

    public void EndSessions(long accountId)
    {
        foreach (var s in Sessions.Values.Where(x => x.AccountId == accountId).ToList())
        {
            Sessions.Remove(s.Token);
            Refresh.Remove(s.RefreshToken);
        }
    }

    /// <summary>Makes a six-digit code for the key and "mails" it by printing it.</summary>
    public void SendCode(string key, string mail)
    {
        var code = Random.Shared.Next(1000000).ToString("D6");
        Codes[key] = (mail, code);
        Console.WriteLine($"mail to {mail}: code {code}");
    }

    /// <summary>The mail address the code was sent to, when the code is the one sent; it is used up then.</summary>
    public string TakeCode(string key, string code)
    {
        if (!Codes.TryGetValue(key, out var sent) || sent.Code != code) return null;
        Codes.Remove(key);
        return sent.Mail;
    }

    /// <summary>Charge for a stay of the given minutes: nothing within the free minutes, else every started unit at the rate, up to the maximum.</summary>
    public static double Charge(Parking p, double minutes)
    {
        if (minutes <= p.FreeMinutes) return 0;
        var fee = Math.Ceiling(minutes / p.UnitMinutes) * p.Rate;
        return p.MaxFee > 0 ? Math.Min(fee, p.MaxFee) : fee;
    }

    public ParkingFeeViewModelV4 Fee(Parking p, Car c)
    {
        var end = c.Checkout ?? DateTime.Now;
        var minutes = Math.Max(0, (end - c.Entered).TotalMinutes);
        var charged = Charge(p, Math.Max(0, minutes - c.TicketMinutes));
        var plate = Parts(c.Plate);
        return new ParkingFeeViewModelV4
        {
            EntrantTime = c.Entered,
            CheckoutTime = end,
            UtilizationTime = $"{(int)minutes / 60}時間{(int)minutes % 60:00}分",
            ParkingFee = c.Checkout == null ? charged : 0,
            ImageKey = c.Key,
            Place = plate[0],
            ClassNumber = plate[1],
            Kana = plate[2],
            Number = plate[3],
            DisplayNumber = Display(plate[3]),
            ServiceToll = Charge(p, minutes) - charged,
            MaxTollFlag = p.MaxFee > 0 && charged >= p.MaxFee,
            NumberOfServiseTicket = c.UsedTickets.Count,
            ServiceMinutes = c.TicketMinutes,
            CheckoutFlag = c.Checkout != null,
        };
    }

    public IEnumerable<Unpaid> OpenUnpaid(string plate)
    {
        var p = Parts(plate);
        return Data.Unpaid.Where(u => !u.Paid && SamePlate(u.Plate, p[0], p[1], p[2], p[3]));
    }

    public static bool Refused(Data data, Card card)
    {
        var expiry = new DateTime(2000 + int.Parse(card.Expire[..2]), int.Parse(card.Expire[2..]), 1).AddMonths(1);
        return data.RefusedCards.Contains(card.No) || expiry <= DateTime.Today;
    }

    public static string Mask(string cardNo)
    {
        var shown = cardNo.Length == 15 ? 5 : 4;
        return cardNo[^shown..].PadLeft(cardNo.Length, '*');
    }

    /// <summary>The order is paid: the car is checked out, the unpaid records it names are settled and a member's history gets the payment.</summary>
    public void Complete(Order o)
    {
        o.Status = GmoStatusCode.Complete;
        o.Car.Checkout ??= DateTime.Now;
        Data.Unpaid.Where(u => o.UnpaidIds.Contains(u.Id)).ToList().ForEach(u => u.Paid = true);
        o.Account?.History.Insert(0, new GetPaymentHistory { Id = o.Id, ProcessDate = DateTime.Now, ParkingName = o.Parking.Name, PayMethod = o.Method, Amount = (long)o.Amount });
    }
}

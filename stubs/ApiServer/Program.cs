// Stand-in for the app's own web API (apiUrlBase, paths under /api/) and for the payment gateway's
// card-token API (/token/api/v1/tokens), neither of which can be had here. Plain ASP.NET Core on
// 127.0.0.1:5080 (or the --urls / port argument), state in memory seeded from data.json. Mails
// (codes, receipts, inquiries) are printed to stdout; wallet orders complete when their StartURL,
// a page of this server, is loaded, unless they are over the wallets' limit (walletLimit in
// data.json): that page refuses, the person leaves it and the order never completes.
using System.Collections;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Unicode;
using BelriTroApiModels.Constants;
using BelriTroApiModels.Models.CommonModels;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;

namespace ApiServer;

/// <summary>
/// Builds an ASP.NET Core minimal API whose endpoints all read and change one in-memory State, and
/// a middleware semaphore lets only one request run at a time. Under /api there are three route
/// groups: open routes need no login, api routes need a Bearer token found in the session table,
/// and member routes also need that session's account to exist (the guest login makes a session for
/// account id 0). Mail codes are stored under keys such as "reg:", "login:" and "change:" and are
/// taken when verified, and each card token from the token endpoint is removed when a payment or
/// card-save call uses it. Payments create orders in a shared table: a card order is marked
/// complete or refused at once, while a wallet order stays open until its /wallet page is loaded,
/// and both are read back through GetGmoStatus. GET request models are filled from the query string
/// by Q and Bind, which read nested properties under dotted names.
/// </summary>
public static class Program
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>Arguments: none, a port ("5081") or "--urls URL".</summary>
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>Starts a server with fresh seeded state on the url, for tests; dispose it to stop.</summary>
    public static WebApplication Start(string url)
    {
        var app = Build(new[] { "--urls", url });
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    public static WebApplication Build(string[] args)
    {
        var port = args.FirstOrDefault(a => int.TryParse(a, out _));
        var builder = WebApplication.CreateBuilder(args.Where(a => a != port).ToArray());
        if (port != null || builder.Configuration["urls"] == null)
        {
            builder.WebHost.UseUrls(port != null ? $"http://127.0.0.1:{port}" : DefaultUrl);
        }
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.Encoder = JavaScriptEncoder.Create(UnicodeRanges.All);
            o.SerializerOptions.Converters.Add(new AppDateConverter());
        });
        var app = builder.Build();
        var S = new State();
        var data = S.Data;

        // One request at a time: the state is plain collections.
        var gate = new SemaphoreSlim(1);
        app.Use(async (c, next) =>
        {
            await gate.WaitAsync();
            try { await next(c); } finally { gate.Release(); }
        });

        Session Who(HttpContext c)
        {
            var h = c.Request.Headers.Authorization.ToString();
            return h.StartsWith("Bearer ") && S.Sessions.TryGetValue(h[7..], out var s) ? s : null;
        }
        Account Member(HttpContext c) => Who(c) is { } s ? data.Accounts.Find(a => a.Id == s.AccountId) : null;
        IResult Tokens(Session s) => Results.Json(new TokenResponse { Token = s.Token, RefreshToken = s.RefreshToken });
        IResult Bad(string message, int status = 400) => Results.Json(new ErrorModel { Message = message }, statusCode: status);
        IResult Gmo(string code, string info) => Results.Json(new GMOErrorModel { ErrCode = code, ErrInfo = info }, statusCode: 402);
        // A parking that is not there is a 400, one under maintenance a 503 with maintenance code 0.
        IResult LotError(int id, out Parking p)
        {
            p = data.Parkings.Find(x => x.Id == id);
            return p == null ? Bad("駐車場が見つかりません。")
                : p.Maintenance ? Results.Json(new ErrorModel { Code = 0, Message = p.MaintenanceMessage }, statusCode: 503) : null;
        }
        IResult CarError(int parkingId, string key, out Parking p, out Car car)
        {
            var error = LotError(parkingId, out p);
            var id = p?.Id;
            car = data.Cars.Find(x => x.ParkingId == id && x.Key == key);
            return error ?? (car == null ? Bad("車両が見つかりません。") : null);
        }

        var open = app.MapGroup("/api");
        var api = app.MapGroup("/api").AddEndpointFilter(async (ctx, next) => Who(ctx.HttpContext) == null ? Results.StatusCode(401) : await next(ctx));
        var member = app.MapGroup("/api").AddEndpointFilter(async (ctx, next) => Member(ctx.HttpContext) == null ? Results.StatusCode(401) : await next(ctx));

        // ---- Account
        open.MapPost("Account/token", (TokenReqestModel m) =>
            m.Username == data.GuestUserName && m.Password == data.GuestPassword ? Tokens(S.NewSession(0)) : Results.StatusCode(401));
        open.MapPost("Account/{refreshToken}/refresh", (string refreshToken) =>
        {
            if (!S.Refresh.Remove(refreshToken, out var old)) return Results.StatusCode(401);
            S.Sessions.Remove(old.Token);
            return Tokens(S.NewSession(old.AccountId));
        });
        open.MapGet("Account/GetVersion", () => new VersionResponse { Version = data.AppVersion });
        open.MapPost("Account/SendConfirmCode", (MailAddressReqestModel m) =>
        {
            if ((Invalid(m) ?? Required(m.MailAddress)) is { } error) return Bad(error);
            if (data.Accounts.Any(a => a.Mail == m.MailAddress)) return Bad("このメールアドレスは既に登録されています。", 409);
            S.SendCode("reg:" + m.MailAddress, m.MailAddress);
            return Results.Ok();
        });
        open.MapPost("Account/VerifyConfirmMailV3", (VerifyConfirmMailV3ReqestModel m) =>
        {
            if (Invalid(m) is { } error) return Bad(error);
            if (S.TakeCode("reg:" + m.MailAddress, m.ConfirmCode) == null) return Bad("認証コードが正しくありません。");
            var account = new Account { Id = S.NextId(), Mail = m.MailAddress };
            account.DeviceTokens.Add(m.DeviceToken);
            data.Accounts.Add(account);
            return Tokens(S.NewSession(account.Id));
        });
        open.MapPost("Account/SendLoginConfirmCode", (ConfirmCodeReqestModel m) =>
        {
            var account = data.Accounts.Find(a => a.Mail == m.MailAddress);
            if (account == null) return Bad("このメールアドレスは登録されていません。");
            S.SendCode("login:" + account.Id, account.Mail);
            return Results.Json(new SendLoginConfirmCodeResponse { AccountId = account.Id });
        });
        open.MapPost("Account/VerifyLoginConfirmCode", (VerifyLoginConfirmCodeModel m) =>
            S.TakeCode("login:" + m.AccountId, m.ConfirmCode) == null ? Bad("認証コードが正しくありません。") : Tokens(S.NewSession(m.AccountId)));
        member.MapGet("Account/GetV2", (HttpContext c) =>
        {
            var a = Member(c);
            return new AccountInfoV2
            {
                Id = a.Id,
                MailAddresses = new[] { new MailViewModel { Id = a.Id, MailAddress = a.Mail, Kind = MailKind.Teldero } },
                LicensePlates = a.Vehicle == null ? Array.Empty<LicensePlateViewModel>() : new[] { a.Vehicle.ToViewModel() },
                MailConfirmed = true,
                CarSelected = a.Vehicle != null,
                LatestPushHistoryId = data.Notifications.Select(n => n.Id).DefaultIfEmpty().Max(),
            };
        });
        member.MapDelete("Account", (HttpContext c) =>
        {
            var a = Member(c);
            data.Accounts.Remove(a);
            S.EndSessions(a.Id);
            return Results.Ok();
        });
        member.MapPost("Account/Vehicle", (HttpContext c, LicensePlateReqestModel m) =>
        {
            if (Invalid(m) is { } error) return Bad(error);
            var a = Member(c);
            a.Vehicle = S.NewPlate($"{m.Place} {m.ClassNumber} {m.Kana} {m.Number}");
            return Results.Json(a.Vehicle);
        });
        member.MapDelete("Account/Vehicle/{id:long}", (HttpContext c, long id) =>
        {
            var a = Member(c);
            if (a.Vehicle?.Id != id) return Bad("車両が見つかりません。");
            a.Vehicle = null;
            return Results.Ok();
        });
        member.MapPost("Account/SendChangeMailConfirmCode", (HttpContext c, MailAddressReqestModel m) =>
        {
            if ((Invalid(m) ?? Required(m.MailAddress)) is { } error) return Bad(error);
            if (data.Accounts.Any(a => a.Mail == m.MailAddress)) return Bad("このメールアドレスは既に登録されています。", 409);
            S.SendCode("change:" + Member(c).Id, m.MailAddress);
            return Results.Ok();
        });
        member.MapPost("Account/ChangeMailAddress", (HttpContext c, ChangeEmailReqestModel m) =>
        {
            var a = Member(c);
            var mail = S.TakeCode("change:" + a.Id, m.ConfirmCode);
            if (mail == null || mail != m.MailAddress) return Bad("認証コードが正しくありません。");
            a.Mail = mail;
            return Results.Ok();
        });
        member.MapGet("Account/GetPaymentHistories", (HttpContext c) => new GetPaymentHistoryViewModel { PaymentHistories = Member(c).History.ToArray() });

        // ---- Parking
        api.MapGet("Parking/SearchByPositionV3", (HttpContext c) =>
        {
            var m = Q<SearchByPositionReqestModelV3>(c);
            double Meters(Parking p) => Math.Sqrt(Math.Pow((p.Lat - m.Latitude) / DistanceConstants.LatitudeOneMeter, 2)
                + Math.Pow((p.Lon - m.Longitude) / DistanceConstants.LongitudeOneMeter, 2));
            return new ParkingSearchViewModelV2
            {
                Parkings = data.Parkings.Where(p => Meters(p) <= data.SearchRadiusMeters).OrderBy(Meters)
                    .Select(p => new ParkingViewModelV2 { Id = p.Id, Name = p.Name, SupportFlag = p.Support, MaintenanceFlag = p.Maintenance, MaintenanceMessage = p.MaintenanceMessage })
                    .ToArray()
            };
        });
        api.MapGet("Parking/ParkingInfo", (HttpContext c) =>
        {
            var m = Q<ParkingInfoReqestModel>(c);
            if (CarError(m.ParkingId, m.Key, out var p, out var car) is { } error) return error;
            return Results.Json(new ParkingInfoResponse
            {
                NameForInvoice = p.InvoiceName ?? p.Name,
                HasMonthlyParkingTicket = car.Monthly,
                HasServiceTicket = car.ServiceTicket,
                ApplicableTaxRateString = data.TaxRate,
                QualifiedInvoiceIssuer = p.InvoiceNumber == null ? "0" : "1",
                QualifiedInvoiceRegistrationNumber = p.InvoiceNumber,
                ProductId = p.ProductId,
            });
        });
        api.MapGet("Parking/ParkingFeelistUrl", (HttpContext c) =>
        {
            var p = data.Parkings.Find(x => x.Id == Q<ParkingFeeReqestModel>(c).ParkingId);
            return p == null ? Bad("駐車場が見つかりません。") : Results.Json(new ParkingFeesListResponse { Url = p.FeeTableUrl });
        });

        // ---- InOut: the cars of a parking that match, one page of them
        IResult Page(int parkingId, int page, int size, Func<Car, bool> match)
        {
            if (LotError(parkingId, out var p) is { } error) return error;
            if (page < 1 || size < 1 || size > 10) return Bad("ページ指定が正しくありません。");
            var cars = data.Cars.Where(x => x.ParkingId == p.Id && match(x)).OrderByDescending(x => x.Entered).ToList();
            return Results.Json(new InoutPageViewModelV2
            {
                PageNumber = page,
                MaxPageNumber = Math.Max(1, (cars.Count + size - 1) / size),
                InOutViews = cars.Skip((page - 1) * size).Take(size).Select(x =>
                {
                    var plate = State.Parts(x.Plate);
                    return new InOutViewModel { Key = x.Key, EntrantTime = x.Entered, ExitTime = x.Checkout, Place = plate[0], ClassNumber = plate[1], Kana = plate[2], CarNumber = plate[3], DisplayCarNumber = State.Display(plate[3]) };
                }).ToArray(),
                TimeSearchGuideFlag = p.TimeSearchGuide != null,
                TimeSearchGuideMessage = p.TimeSearchGuide,
            });
        }
        api.MapGet("InOut/SearchByNumberV2", (HttpContext c) =>
        {
            var m = Q<SearchByNumberReqestModel>(c);
            return Page(m.ParkingId, m.PageNumber, m.ViewNumber, x => State.Trim(State.Parts(x.Plate)[3]) == State.Trim(m.Number));
        });
        api.MapGet("InOut/SearchByTimeV2", (HttpContext c) =>
        {
            var m = Q<SearchByTimeReqestModel>(c);
            return Page(m.ParkingId, m.PageNumber, m.ViewNumber, x => Math.Abs((x.Entered - m.Time).TotalMinutes) <= 30);
        });
        api.MapGet("InOut/SearchByLicensePlateV2", (HttpContext c) =>
        {
            var m = Q<SearchByLicensePlateRequestModel>(c);
            return Page(m.ParkingId, m.PageNumber, m.ViewNumber, x => State.SamePlate(x.Plate, m.Place, m.ClassNumber, m.Kana, m.Number));
        });
        api.MapGet("InOut/GetImage", (HttpContext c) =>
        {
            var m = Q<VehicleImageReqestModel>(c);
            return CarError(m.ParkingId, m.Key, out _, out var car) ?? Results.Json(new FileDataResponse { Data = car.Image ?? data.Image });
        });
        api.MapGet("InOut/GetImageByUrl", (HttpContext c) =>
        {
            var m = Q<GetImageByUrlReqestModel>(c);
            return data.Unpaid.Any(u => $"unpaid/{u.Id}" == m.Url) ? Results.Json(new FileDataResponse { Data = data.Image }) : Bad("画像が見つかりません。");
        });

        // ---- Payment: fee, unpaid records, service tickets
        api.MapPost("Payment/ParkingFeeAndTryCheckoutV4", (ParkingFeeReqestModel m) =>
        {
            if (CarError(m.ParkingId, m.Key, out var p, out var car) is { } error) return error;
            var fee = S.Fee(p, car);
            if (!fee.CheckoutFlag && fee.ParkingFee == 0 && !S.OpenUnpaid(car.Plate).Any()) car.Checkout = DateTime.Now;
            return Results.Json(fee);
        });
        api.MapGet("Payment/UnpaidDataV7", (HttpContext c) =>
        {
            var m = Q<UnpaidReqestModelV7>(c);
            if (LotError(m.ParkingId, out _) is { } error) return error;
            var plate = m.LicensePlate ?? new LicensePlateNonVaridReqestModel();
            var results = data.Unpaid.Where(u => !u.Paid && State.SamePlate(u.Plate, plate.Place, plate.ClassNumber, plate.Kana, plate.Number)).Select(u =>
            {
                var lot = data.Parkings.Find(x => x.Id == u.ParkingId);
                var parts = State.Parts(u.Plate);
                return new UnpaidDataViewModelV6
                {
                    Parking = new ParkingViewModel { Id = lot.Id, Name = lot.Name, SupportFlag = lot.Support },
                    Id = u.Id,
                    ParkingId = lot.Id,
                    OccurredManageParkingId = lot.Id,
                    ParkingName = lot.Name,
                    EntrantTime = u.Entered,
                    ExitTime = u.Exited,
                    LicensePlate = new LicensePlate { Id = u.Id, Place = parts[0], ClassNumber = parts[1], Kana = parts[2], Number = parts[3], S3Key = $"unpaid/{u.Id}", ImageKey = $"unpaid/{u.Id}" },
                    PayArrears = u.Amount,
                    RentalCarFlag = u.Rental,
                };
            });
            return Results.Json(new UnpaidDataResponseModelV6 { Results = results.ToArray() });
        });
        api.MapPost("Payment/ServiceTicketV4", (ServiceTicketReqestModelV4 m) =>
        {
            if (CarError(m.ParkingId, m.Key, out var p, out var car) is { } error) return error;
            var minutes = 0;
            string why = car.Checkout != null ? "精算済みのためサービス券は使用できません。"
                : !p.Tickets.TryGetValue(m.Barcode ?? "", out minutes) ? "このサービス券はこの駐車場ではご利用いただけません。"
                : car.UsedTickets.Contains(m.Barcode) ? "このサービス券は使用済みです。" : null;
            if (why == null)
            {
                car.UsedTickets.Add(m.Barcode);
                car.TicketMinutes += minutes;
            }
            var fee = S.Fee(p, car);
            fee.ServiceErrorMessage = why ?? (m.UnpaidMoney > 0 ? "サービス券を適用しましたが、過去の未払い金額にはサービスは適用されません。\n未払い金額をお支払いください。" : null);
            if (why == null && fee.ParkingFee == 0 && m.UnpaidMoney == 0) car.Checkout = DateTime.Now;
            return Results.Json(fee);
        });

        // ---- Payment: orders. Card orders are settled at once (refused cards fail), wallet orders when their page is loaded.
        IResult NewOrder(PayOffAllRequestModelV5 m, string method, Account account, Card card, string startPath = null)
        {
            if (CarError(m.ParkingId, m.ImageKey, out var p, out var car) is { } error) return error;
            if (car.Checkout != null) return Bad("精算済みです。");
            var o = new Order { Id = S.NextId(), Method = method, Amount = m.TotalParkingFee, Parking = p, Car = car, Account = account, UnpaidIds = (m.UnpaidInfos ?? new UnpaidModelV6[0]).Select(u => u.UnpaidId).ToArray() };
            S.Orders[o.Id] = o;
            if (card != null && State.Refused(data, card)) o.Status = GmoStatusCode.Error;
            else if (card != null) S.Complete(o);
            if (startPath == null) return Results.Json(new { OrderID = o.Id.ToString() });
            if (method == "PayPay") (o.AccessId, o.PayToken) = (Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"));
            return Results.Json(new { OrderID = o.Id.ToString(), StartURL = $"{startPath}/wallet/{o.Id}", AccessID = o.AccessId, Token = o.PayToken });
        }
        string Base(HttpContext c) => $"{c.Request.Scheme}://{c.Request.Host}";
        api.MapPost("Payment/EntryExecTranV5", (HttpContext c, PayOffAllRequestModelV5 m) =>
            S.CardTokens.Remove(m.Token ?? "", out var card) ? NewOrder(m, "クレジットカード", Member(c), card) : Gmo("E01", "E01460010"));
        api.MapPost("Payment/EntryExecTranLinepayV5", (HttpContext c, PayOffAllRequestModelV5 m) => NewOrder(m, "LINE Pay", Member(c), null, Base(c)));
        api.MapPost("Payment/EntryExecTranMerpayV5", (HttpContext c, PayOffAllRequestModelV5 m) => NewOrder(m, "メルペイ", Member(c), null, Base(c)));
        api.MapPost("Payment/EntryExecTranPaypayV5", (HttpContext c, PayOffAllRequestModelV5 m) => NewOrder(m, "PayPay", Member(c), null, Base(c)));
        member.MapPost("Payment/MemberExecTranV5", (HttpContext c, GmoMemberPayoffReqestModelV5 m) =>
        {
            var a = Member(c);
            var card = a.Cards.Find(x => x.Seq == m.CardSeq);
            return card == null ? Gmo("E01", "E01240002")
                : NewOrder(new PayOffAllRequestModelV5 { ParkingId = m.ParkingId, ImageKey = m.ImageKey, TotalParkingFee = m.TotalParkingFee, ServiceToll = m.ServiceToll, UnpaidInfos = m.UnpaidInfos, CheckoutUpdateInfo = m.CheckoutUpdateInfo }, "クレジットカード", a, card);
        });
        api.MapGet("Payment/GetGmoStatus", (HttpContext c) =>
            S.Orders.TryGetValue(Q<GmoStatusRequestModel>(c).OrderId, out var o) ? Results.Json(o.Status) : Bad("注文が見つかりません。"));
        // The wallet's page: loading it pays the order (PayPay also names its AccessID and Token), up to the wallets' limit.
        app.MapGet("/wallet/{id:long}", (long id, string AccessID = null, string Token = null) =>
        {
            if (!S.Orders.TryGetValue(id, out var o) || o.AccessId != AccessID || o.PayToken != Token) return Results.NotFound();
            if (o.Amount > data.WalletLimit) return Results.Content($"<html><body><p>{o.Method}: {o.Amount:0}円は1回のお支払いの上限（{data.WalletLimit:0}円）を超えるため、お支払いできません。</p></body></html>", "text/html; charset=utf-8");
            if (o.Status == GmoStatusCode.Processing) S.Complete(o);
            return Results.Content($"<html><body><p>{o.Method}: {o.Amount:0}円のお支払いが完了しました。アプリに戻ってください。</p></body></html>", "text/html; charset=utf-8");
        });
        member.MapPost("Payment/SaveMemberCard", (HttpContext c, GmoCardReqestModel m) =>
        {
            var a = Member(c);
            if (!S.CardTokens.Remove(m.Token ?? "", out var card)) return Gmo("E01", "E01460010");
            if (State.Refused(data, card)) return Gmo("G02", "42G020000");
            card.Seq = (a.Cards.Select(x => int.Parse(x.Seq) + 1).DefaultIfEmpty().Max()).ToString();
            a.Cards.Add(card);
            return Results.Json(new { MemberID = a.Id.ToString(), CardSeq = card.Seq, CardNo = State.Mask(card.No), Forward = "" });
        });
        member.MapPost("Payment/SearchCard", (HttpContext c) => Results.Json(new
        {
            Results = Member(c).Cards.Select(x => new { CardSeq = x.Seq, CardName = "", CardNo = State.Mask(x.No), Expire = x.Expire, HolderName = x.Holder, DeleteFlag = "0" })
        }));
        member.MapDelete("Payment/DeleteCard", (HttpContext c) =>
        {
            var seq = c.Request.Query["CardSeq"].ToString();
            return Member(c).Cards.RemoveAll(x => x.Seq == seq) == 0 ? Gmo("E01", "E01240002") : Results.Json(new { CardSeq = seq });
        });
        api.MapPost("Payment/IssueReceipt", (IssueReceiptReqestModel m) =>
        {
            if (Invalid(m) is { } error) return Bad(error);
            if (!long.TryParse(m.OrderID, out var id) || !S.Orders.TryGetValue(id, out var o) || o.Status != GmoStatusCode.Complete) return Bad("お支払いが見つかりません。");
            Console.WriteLine($"mail to {m.MailAddress}: receipt {m.ReceiptParkingName} order {m.OrderID} car {m.CarNumber} entered {m.EntrantTime} settled {m.SettlementTime} amount {m.Amount}円 {m.ApplicableTaxRateString} {m.RegistrationNumber}");
            return Results.Ok();
        });

        // ---- Push notifications
        api.MapPost("PushNotification/RegistDeviceToken", (HttpContext c, PushRegistTokenReqestModel m) =>
        {
            if (Invalid(m) is { } error) return Bad(error);
            (Member(c)?.DeviceTokens ?? S.GuestDeviceTokens).Add(m.Token);
            return Results.Ok();
        });
        api.MapPost("PushNotification/RemoveDeviceToken", (PushRemoveTokenReqestModel m) =>
        {
            if (Invalid(m) is { } error) return Bad(error);
            S.GuestDeviceTokens.Remove(m.Token);
            data.Accounts.ForEach(a => a.DeviceTokens.Remove(m.Token));
            return Results.Ok();
        });
        member.MapGet("PushNotification/GetHistories", () => new PushHistoryViewModel { PushHistories = data.Notifications.OrderByDescending(n => n.Id).ToArray() });

        // ---- HelpMe
        open.MapGet("HelpMe/GetContactItems", () => new HelpMeContactItemViewModel { Items = data.ContactItems.OrderBy(x => x.Priority).ToList() });
        open.MapPost("HelpMe/RegistHelpMeV2", (HelpMeRegistReqestModelV2 m) =>
        {
            if ((Invalid(m) ?? Required(m.MailAddress)) is { } error) return Bad(error);
            var plate = m.LicensePlate == null ? "" : $"{m.LicensePlate.Place} {m.LicensePlate.ClassNumber} {m.LicensePlate.Kana} {m.LicensePlate.Number}";
            Console.WriteLine($"mail to {m.MailAddress}: inquiry \"{m.InquiryItem}\" from {m.CustomerName}, parking {m.ParkingName}, plate {plate}, "
                + $"entered {m.EntrantDateTime}, period {m.StartDateTime}-{m.EndDateTime}, plate photo {(m.NumberImage != null ? 1 : 0)}, "
                + $"ticket photos {m.ServiceTicketImages?.Count() ?? 0}: {m.Inquiry}");
            return Results.Ok();
        });

        // ---- Card-token API: decrypts the card with the private key and hands out tokens for it.
        app.MapPost("/token/api/v1/tokens", (TokenRequest m) =>
        {
            CardJson card = null;
            try
            {
                var text = Encoding.UTF8.GetString(S.TokenKey.Decrypt(Convert.FromBase64String(m.encrypted), RSAEncryptionPadding.Pkcs1));
                card = JsonSerializer.Deserialize<CardJson>(text);
            }
            catch (Exception e) when (e is FormatException or CryptographicException or JsonException or ArgumentNullException) { }
            if (m.shopId != data.TokenShopId || card == null || !Digits(card.cardNo, 14, 16) || !Digits(card.expire, 4, 4)
                || !int.TryParse(card.expire?[2..], out var month) || month < 1 || month > 12 || !Digits(card.securityCode, 3, 4))
            {
                return Results.Json(new { resultCode = new[] { "E61010001" } });
            }
            var tokens = Enumerable.Range(0, Math.Max(1, card.tokenNumber)).Select(_ => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant()).ToArray();
            foreach (var t in tokens) S.CardTokens[t] = new Card { No = card.cardNo, Expire = card.expire, Holder = card.holderName };
            return Results.Json(new
            {
                resultCode = new[] { "000" },
                tokenObject = new { token = tokens, toBeExpiredAt = DateTime.Now.AddMinutes(30).ToString("yyyy-MM-dd-HH-mm"), maskedCardNumber = card.cardNo[..6] + new string('*', card.cardNo.Length - 10) + card.cardNo[^4..], isSecurityCodeSet = true }
            });
        });

        return app;
    }

    static string Required(string s) => string.IsNullOrEmpty(s) ? "required" : null;

    static bool Digits(string s, int min, int max) => s != null && s.Length >= min && s.Length <= max && s.All(char.IsAsciiDigit);

    /// <summary>The first validation message of the model, or null when it is valid.</summary>
    static string Invalid(object m)
    {
        var results = new List<ValidationResult>();
        return Validator.TryValidateObject(m, new ValidationContext(m), results, true) ? null : results[0].ErrorMessage;
    }

    /// <summary>Reads a request model from the query string that UriHelper.ToQueryString writes ("Parent.Child=" for nested objects).</summary>
    static T Q<T>(HttpContext c) => (T)Bind(typeof(T), c.Request.Query, "");

    static object Bind(Type type, IQueryCollection query, string prefix)
    {
        var o = Activator.CreateInstance(type);
        foreach (var p in type.GetProperties().Where(p => p.CanWrite))
        {
            var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            var v = query[prefix + p.Name].ToString();
            if (t == typeof(string) || t.IsValueType)
            {
                if (v != "") p.SetValue(o, t == typeof(DateTime) ? ParseDate(v) : Convert.ChangeType(v, t, CultureInfo.InvariantCulture));
            }
            else if (!typeof(IEnumerable).IsAssignableFrom(t))
            {
                p.SetValue(o, Bind(t, query, prefix + p.Name + "."));
            }
        }
        return o;
    }

    /// <summary>The app writes dates as "yyyyMMddHHmmss" (its Constants.DATE_JSON_FORMAT); other forms are read too.</summary>
    static DateTime ParseDate(string v) => DateTime.TryParseExact(v, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
        ? d : DateTime.Parse(v, CultureInfo.InvariantCulture);

    class AppDateConverter : System.Text.Json.Serialization.JsonConverter<DateTime>
    {
        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => ParseDate(reader.GetString());

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) => writer.WriteStringValue(value);
    }

    public record TokenRequest(string encrypted, string shopId);

    public class CardJson
    {
        public string cardNo { get; set; }
        public string expire { get; set; }
        public string holderName { get; set; }
        public string securityCode { get; set; }
        public int tokenNumber { get; set; }
    }
}

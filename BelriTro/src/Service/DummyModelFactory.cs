/*
 * Stands in for the HTTP API by returning canned responses. Each CreateResult overload compares
 * the end of the request path with route constants from UriHelper and returns a hard-coded model,
 * converted to the caller's type with 'as'. The overload that takes a request body reads paging
 * fields from it for the in/out searches. It also changes static counters and a card flag, so
 * repeated calls alternate fees, move a payment status to completion, and make later card searches
 * reflect earlier save or delete calls. Paths that match no branch get a default-constructed
 * TResult. The Raise helpers throw the app's exception types, and server errors take their fields
 * from a static table keyed by error id.
 */
using Newtonsoft.Json;

using BelriTro.Common;
using BelriTro.Helpers;
using BelriTro.Models;
using BelriTro.Services;
using BelriTroApiModels.Constants;
using BelriTroApiModels.Models.CommonModels;
using BelriTroApiModels.Models.ReqestModels;
using BelriTroApiModels.Models.ViewModels;
using BelriTro.Services.GMOPGLib.Outputs;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace BelriTro.Service
{
    /// <summary>
    /// Every member is static and the state lives in static fields, so results depend on the order
    /// of calls across the whole process, and no lock guards that state.
    /// </summary>
    public class DummyModelFactory
    {
        /// <summary>
        /// Every token response returns this value as the refresh token. The body-less overload
        /// also builds from it the refresh route it matches, so refreshing with a token received
        /// here reaches that branch.
        /// </summary>
        private const string _REFRESH_TOKEN = "RefreshToken";
        /// <summary>
        /// Resource name that GetImageByte uses when it is called without arguments.
        /// </summary>
        private const string _FILE_CAR_ICON = "logo.png";
        /// <summary>
        /// Image bytes cached on the first request to either image branch and shared by both. Stays
        /// null until then.
        /// </summary>
        private static byte[] _CAR_IMAGE = null;

        /// <summary>
        /// Branches are checked in order and the first path suffix that matches wins. Each branch
        /// builds a concrete model and converts it with 'as TResult', so asking for a type the
        /// model does not convert to yields null rather than an exception. httpMethod is read only
        /// by the vehicle branch.
        /// </summary>
        public static async Task<TResult> CreateResult<TRequest, TResult>(string path, TRequest param, HttpMethod httpMethod = null)
            where TResult : class
        {
            // Makes even the instant branches complete asynchronously after a short delay, like a
            // real call.
            await Task.Delay(1);

            if (path.EndsWith(UriHelper.ACCOUNT_TOKEN))
            {
                return new TokenResponse
                {
                    RefreshToken = _REFRESH_TOKEN,
                    Token = "Token",
                } as TResult;
            }
            // Mail confirmation returns the same fixed token pair as sign-in, whatever the request
            // body holds.
            if (path.EndsWith(UriHelper.ACCOUNT_VERIFYCONFIRMAIL))
            {
                return new TokenResponse
                {
                    RefreshToken = _REFRESH_TOKEN,
                    Token = "Token",
                } as TResult;
            }
            // Returns a fixed account id of 99, whatever the request body holds.
            if (path.EndsWith(UriHelper.ACCOUNT_SENDLOGINCONFIRMCODE))
            {
                return new SendLoginConfirmCodeResponse
                {
                    AccountId = 99,
                } as TResult;
            }
            if (path.EndsWith(UriHelper.ACCOUNT_VERIFYLOGINCONFIRMCODE))
            {
                return new TokenResponse
                {
                    RefreshToken = _REFRESH_TOKEN,
                    Token = "Token",
                } as TResult;
            }
            if (path.EndsWith(UriHelper.ACCOUNT_VEHICLE))
            {
                // Only a POST returns a plate. Any other method falls through the later checks
                // and, unless another suffix also matches, reaches the default instance at the
                // end.
                if (HttpMethod.Post.Equals(httpMethod))
                {
                    return new LicensePlate
                    {
                        Place = "品川",
                        ClassNumber = "300",
                        Kana = "あ",
                        Number = "125",
                    } as TResult;
                }
            }
            if (path.EndsWith(UriHelper.PARKING_SEARCHBYPOSITION))
            {
                // Waits 200 ms before building the list, so the result arrives with a visible
                // latency.
                await Task.Delay(200);
                // Ids run from 1 to 10. Every third id (3, 6, 9) is flagged as under maintenance
                // and gets the maintenance name. The others get a name ending in the id times
                // 10000, so id 4 ends in -40000.
                var parkings = Enumerable.Range(1, 10).Select(x => new ParkingViewModelV2
                {
                    Id = x,
                    Name = x % 3 == 0 ? "メンテナンス中" : $"スマートパーキング -{x * 10000}",
                    SupportFlag = true,
                    MaintenanceFlag = x % 3 == 0 ? true : false,
                    MaintenanceMessage = "【Debug用】\r\nメンテナンス中のため\r\nそのままご出庫ください",
                }).ToList().ToArray();

                return new ParkingSearchViewModelV2
                {
                    Parkings = parkings,
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PARKING_PARKINGFEELISTURL))
            {
                // Takes its URL from AppSettings.Instance, so app settings must be loaded before
                // this route is requested.
                return new ParkingFeesListResponse
                {
                    Url = AppSettings.Instance.ContactUsUrl,
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PARKING_PARKINGINFO))
            {
                return new ParkingInfoResponse
                {
                    NameForInvoice = "テスト駐車場",
                    HasMonthlyParkingTicket = false,
                    HasServiceTicket = false,
                    ApplicableTaxRateString = "99%（税込）",
                    QualifiedInvoiceIssuer = "テスト株式会社",
                    QualifiedInvoiceRegistrationNumber = "T1234567890123",
                    ProductId = (int)ParkingInfoResponse.ProductType.EZ_PARK,
                } as TResult;
            }
            // The three in/out search branches build identical results. They differ only in the
            // request type they cast param to.
            if (path.EndsWith(UriHelper.INOUT_SEARCHBYNUMBER))
            {
                await Task.Delay(300);
                // param is expected to be a SearchByNumberReqestModel. The 'as' cast gives null
                // for any other type, and the next line reads from it.
                var src = param as SearchByNumberReqestModel;
                var count = src.ViewNumber;
                var pageNumber = src.PageNumber;
                // Enumerable.Range(pageNumber, count) yields count values starting at the page
                // number, so page 2 with ViewNumber 3 gives 2, 3, 4. A negative ViewNumber throws
                // ArgumentOutOfRangeException. Single-digit values display as a dot plus the digit
                // three times (3 gives ・333), and larger ones as the number twice (12 gives 1212).
                // Entry is x hours from now and exit is 12 hours after entry.
                var inoutViews = Enumerable.Range(pageNumber, count).Select(x => new InOutViewModel
                {
                    CarNumber = x.ToString(),
                    ClassNumber = x.ToString(),
                    DisplayCarNumber = x < 10 ? $"・{x}{x}{x}" : $"{x}{x}",
                    EntrantTime = DateTime.Now.AddHours(x),
                    ExitTime = DateTime.Now.AddHours(x + 12),
                    Kana = "い",
                    Place = "品川",
                    Key = x.ToString(),
                }).ToList();
                // MaxPageNumber is fixed at 5. The returned PageNumber is always the requested one
                // plus one, however many items were produced.
                return new InoutPageViewModelV2
                {
                    InOutViews = inoutViews.ToArray(),
                    MaxPageNumber = 5,
                    PageNumber = pageNumber + 1,
                    TimeSearchGuideFlag = true,
                    TimeSearchGuideMessage = "本日は降雪の影響でナンバー認識ができない時間帯がございました。\r\n\r\nおおよその入庫時刻を入力して検索してください。"
                } as TResult;
            }
            if (path.EndsWith(UriHelper.INOUT_SEARCHBYTIME))
            {
                await Task.Delay(300);
                // param is expected to be a SearchByTimeReqestModel. Only its ViewNumber and
                // PageNumber are read, so the time criteria do not affect the result.
                var src = param as SearchByTimeReqestModel;
                var count = src.ViewNumber;
                var pageNumber = src.PageNumber;
                var inoutViews = Enumerable.Range(pageNumber, count).Select(x => new InOutViewModel
                {
                    CarNumber = x.ToString(),
                    ClassNumber = x.ToString(),
                    DisplayCarNumber = x < 10 ? $"・{x}{x}{x}" : $"{x}{x}",
                    EntrantTime = DateTime.Now.AddHours(x),
                    ExitTime = DateTime.Now.AddHours(x + 12),
                    Kana = "い",
                    Place = "品川",
                    Key = x.ToString(),
                }).ToList();
                return new InoutPageViewModelV2
                {
                    InOutViews = inoutViews.ToArray(),
                    MaxPageNumber = 5,
                    PageNumber = pageNumber + 1,
                    TimeSearchGuideFlag = true,
                    TimeSearchGuideMessage = "本日は降雪の影響でナンバー認識ができない時間帯がございました。\r\n\r\nおおよその入庫時刻を入力して検索してください。"
                } as TResult;
            }
            if (path.EndsWith(UriHelper.INOUT_SEARCHBYLICENSEPLATE))
            {
                await Task.Delay(300);
                // param is expected to be a SearchByLicensePlateRequestModel. The plate fields are
                // ignored and only paging is used.
                var src = param as SearchByLicensePlateRequestModel;
                var count = src.ViewNumber;
                var pageNumber = src.PageNumber;
                var inoutViews = Enumerable.Range(pageNumber, count).Select(x => new InOutViewModel
                {
                    CarNumber = x.ToString(),
                    ClassNumber = x.ToString(),
                    DisplayCarNumber = x < 10 ? $"・{x}{x}{x}" : $"{x}{x}",
                    EntrantTime = DateTime.Now.AddHours(x),
                    ExitTime = DateTime.Now.AddHours(x + 12),
                    Kana = "い",
                    Place = "品川",
                    Key = x.ToString(),
                }).ToList();
                return new InoutPageViewModelV2
                {
                    InOutViews = inoutViews.ToArray(),
                    MaxPageNumber = 5,
                    PageNumber = pageNumber + 1,
                    TimeSearchGuideFlag = true,
                    TimeSearchGuideMessage = "本日は降雪の影響でナンバー認識ができない時間帯がございました。\r\n\r\nおおよその入庫時刻を入力して検索してください。"
                } as TResult;
            }
            // The response does not depend on the requested key. Every call returns the same
            // embedded image encoded as Base64.
            if (path.EndsWith(UriHelper.INOUT_GETIMAGE))
            {
                var src = param as VehicleImageReqestModel;
                // Reads the resource only while the cache is empty, so later calls reuse the
                // stored bytes.
                if (_CAR_IMAGE == null)
                {
                    // The full manifest name is passed because embedded resource names carry their
                    // namespace prefix.
                    _CAR_IMAGE = GetImageByte("BelriTro.Test.jpg");
                }
                var count = int.TryParse(src.Key, out int result);
                var number = result % 9;

                await Task.Delay(0);
                return new FileDataResponse
                {
                    Data = Convert.ToBase64String(_CAR_IMAGE),
                } as TResult;
            }
            // Behaves like the key branch, except the request carries a URL. The returned image is
            // identical.
            if (path.EndsWith(UriHelper.INOUT_GETIMAGE_URL))
            {
                var src = param as GetImageByUrlReqestModel;
                if (_CAR_IMAGE == null)
                {
                    _CAR_IMAGE = GetImageByte("BelriTro.Test.jpg");
                }
                var count = int.TryParse(src.Url, out int result);
                var number = result % 9;

                await Task.Delay(0);
                return new FileDataResponse
                {
                    Data = Convert.ToBase64String(_CAR_IMAGE),
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_PARKINGFEEANDTRYCHECKOUT))
            {
                // The fee alternates with the parity of feeCnt, which is read before it is
                // incremented. The first call returns 0, the second 1000, the third 0 again.
                var fee = (feeCnt % 2 == 0 ? 0 : 1000);
                feeCnt++;
                return new ParkingFeeViewModelV4
                {
                    EntrantTime = DateTime.Now.AddMinutes(-60),
                    UtilizationTime = "60分",
                    ParkingFee = fee,
                    MaxTollFlag = true,
                    NumberOfServiseTicket = 0, //サービス券利用枚数
                    ServiceMinutes = 0, //使用したサービス時間
                    ServiceToll = 0, //サービス券の使用金額
                    CheckoutFlag = false,
                    CheckoutTime = DateTime.Now.AddMinutes(60),
                    Number = "2434",
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_UNPAIDDATA))
            {
                // Builds 25 entries with ids 1 to 25. Arrears are the id times 100 (id 1 gives
                // 100, id 25 gives 2500), and only id 2 is flagged as a rental car.
                var results = Enumerable.Range(1, 25).Select(x => new UnpaidDataViewModelV6
                {
                    Parking = new ParkingViewModel
                    {
                        Id = x,
                        Name = $"スマートパーキング-1"
                    },
                    Id = x,
                    ParkingId = x,
                    OccurredStoreId = x,
                    OccurredStoreName = $"テストパーキング{x}",
                    ParkingName = $"テストパーキング{x}",
                    EntrantTime = DateTime.Now.AddMinutes(-60),
                    ExitTime = DateTime.Now.AddMinutes(-30),
                    LicensePlate = new LicensePlate
                    {
                        Id = x,
                        Place = "品川",
                        ClassNumber = "100",
                        Kana = "い",
                        Number = "0001",
                        S3Key = x.ToString(),
                        ImageKey = x.ToString()
                    },
                    PayArrears = x * 100,
                    RentalCarFlag = x == 2,
                    OccurredManageParkingId = x
                }).ToList();

                // Reads feeCnt without changing it. Before any fee call, or after an even number
                // of them, the list is empty. After an odd number all 25 entries come back, so a
                // fee of 0 is followed by arrears and a fee of 1000 by none.
                if (feeCnt % 2 == 0)
                {
                    results = new List<UnpaidDataViewModelV6>();
                }

                return new UnpaidDataResponseModelV6
                {
                    Results = results.ToArray(),
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_SERVICETICKET))
            {
                // Returns a fee of 1000 with one ticket, 60 minutes and 200 applied, plus a
                // message that past unpaid amounts get no discount. feeCnt is not changed.
                return new ParkingFeeViewModelV4
                {
                    EntrantTime = DateTime.Now.AddMinutes(-60),
                    UtilizationTime = "60分",
                    ParkingFee = 1000,
                    MaxTollFlag = true,
                    NumberOfServiseTicket = 1, //サービス券利用枚数
                    ServiceMinutes = 60, //使用したサービス時間
                    ServiceToll = 200, //サービス券の使用金額
                    CheckoutFlag = false,
                    ServiceErrorMessage = "サービス券を適用しましたが、過去の未払い金額にはサービスは適用されません。\r\n未払い金額をお支払いください。",
                    CheckoutTime = DateTime.Now.AddMinutes(60),
                    Number = "2434",
                } as TResult;
            }

            //GMO
            if (path.EndsWith(UriHelper.PAYMENT_EXECCARD))
            {
                // The card, member and wallet execution branches all return order id "1234". The
                // wallet branches also return a fixed start URL.
                return new ExecTranOutput
                {
                    OrderID = "1234"
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_EXECLINE))
            {
                return new ExecTranLinepayOutput
                {
                    OrderID = "1234",
                    StartURL = "linepay://"
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_EXECMERPAY))
            {
                return new ExecTranMerpayOutput
                {
                    OrderID = "1234",
                    StartURL = "https://www.merpay.com/"
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_EXECPAYPAY))
            {
                return new ExecTranPaypayOutput
                {
                    OrderID = "1234",
                    StartURL = "paypay://"
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_GETGMOSTATUS))
            {
                // Status polling starts at Processing. While statusCnt is 0, 1 or 2 it is
                // incremented and Processing is returned. The fourth call sees 3, resets the
                // counter to 0 and returns Complete, so every fourth poll completes.
                var ret = GmoStatusCode.Processing;
                if (statusCnt > 2)
                {
                    statusCnt = 0;
                    ret = GmoStatusCode.Complete;
                }
                else
                {
                    statusCnt++;
                }

                return ret as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_SAVEMEMBERCARD))
            {
                // Sets the flag read by the card search in the other overload. A search after this
                // returns one card.
                isCardSaved = true;
                return new SaveCardOutput
                {
                    MemberID = "0",
                    CardSeq = "0",
                    CardNo = "************0003",
                    Forward = "",
                    ErrCode = null,
                    ErrInfo = null
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_DELETECARD))
            {
                // Clears the card flag, so the next card search returns null.
                isCardSaved = false;
                return new DeleteCardOutput
                {
                    CardSeq = "0",
                    ErrCode = null,
                    ErrInfo = null
                } as TResult;
            }
            if (path.EndsWith(UriHelper.PAYMENT_EXECMEMBER))
            {
                return new ExecTranOutput
                {
                    OrderID = "1234"
                } as TResult;
            }

            if (path.EndsWith(UriHelper.PAYMENT_ISSUERECEIPT))
            {
                // Routes that need no data return a bare 200 response. TResult must be
                // HttpResponseMessage or a base type of it, otherwise the result is null.
                return new HttpResponseMessage(HttpStatusCode.OK) as TResult;
            }
            if (path.EndsWith(UriHelper.PUSHNOTIFICATION_REGISTDEVICETOKEN))
            {
                return new HttpResponseMessage(HttpStatusCode.OK) as TResult;
            }
            if (path.EndsWith(UriHelper.PUSHNOTIFICATION_REMOVEDEVICETOKEN))
            {
                return new HttpResponseMessage(HttpStatusCode.OK) as TResult;
            }
            if (path.EndsWith(UriHelper.HELPME_REGISTHELPME))
            {
                return new HttpResponseMessage(HttpStatusCode.OK) as TResult;
            }

            // Fallback for unmatched paths, created with TResult's parameterless constructor. A
            // type without one makes Activator throw MissingMethodException.
            return Activator.CreateInstance(typeof(TResult)) as TResult;
        }

        /// <summary>
        /// Overload for requests without a body. It creates the fallback instance before any check,
        /// so TResult needs a parameterless constructor even when a branch matches.
        /// </summary>
        public static async Task<TResult> CreateResult<TResult>(string path, HttpMethod httpMethod = null)
            where TResult : class
        {
            await Task.Delay(1);

            var inst = Activator.CreateInstance(typeof(TResult)) as TResult;

            // Matches the refresh route built from the same constant the token responses hand out.
            // Refreshing with that token returns an identical new pair.
            if (path.EndsWith(UriHelper.CreateRefreshTokenApiUri(_REFRESH_TOKEN)))
            {
                return new TokenResponse
                {
                    RefreshToken = _REFRESH_TOKEN,
                    Token = "Token",
                } as TResult;
            }
            if (path.EndsWith(UriHelper.ACCOUNT_GETVERSION))
            {
                var version = "1.00";
                return new VersionResponse
                {
                    Version = version,
                } as TResult;
            }
            if (path.EndsWith(UriHelper.ACCOUNT_GET))
            {
                // Account info is returned only for GET. Other methods fall through to the later
                // checks.
                if (HttpMethod.Get.Equals(httpMethod))
                {
                    // LatestPushHistoryId 15 equals the highest id produced by the push history
                    // branch below.
                    var ret = new AccountInfoV2
                    {
                        MailAddresses = new MailViewModel[]
                        {
                        new MailViewModel
                        {
                            MailAddress = "test@sample-parking.example",
                        }
                        },
                        LicensePlates = new LicensePlateViewModel[]
                        {
                        new LicensePlateViewModel
                        {
                            Place = "品川",
                            ClassNumber = "300",
                            Kana = "あ",
                            Number = "125",
                            Id = 100,
                        }
                        },
                        LatestPushHistoryId = 15
                    };
                    return ret as TResult;
                }
            }

            // Uses Contains instead of EndsWith, so vehicle paths with anything appended after the
            // route also match. Only GET returns a plate.
            if (path.Contains(UriHelper.ACCOUNT_VEHICLE))
            {
                if (HttpMethod.Get.Equals(httpMethod))
                {
                    return new LicensePlate
                    {
                        Place = "品川",
                        ClassNumber = "300",
                        Kana = "あ",
                        Number = "125",
                    } as TResult;
                }
            }


            if (path.EndsWith(UriHelper.PAYMENT_SEARCHCARD))
            {
                // ret stays null when no card is saved. isCardSaved starts false, so a search
                // before any save returns null, not an empty result.
                SearchCardViewModel ret = null;
                if (isCardSaved)
                {
                    ret = new SearchCardViewModel
                    {
                        Results = new SearchCardOutput[]
                        {
                            new SearchCardOutput
                            {
                                CardSeq = "0",
                                CardName = "",
                                CardNo = "************1234",
                                Expire = "2301",
                                HolderName = "TEST USER",
                                DeleteFlag ="0",
                                ErrCode = null,
                                ErrInfo = null
                            }
                        }
                    };
                }
                return ret as TResult;
            }


            if (path.EndsWith(UriHelper.HELPME_GETCONTACTITEMS))
            {
                // Seven fixed contact items, each with its own mix of view flags. Only the fifth
                // sets LongTermUseViewFlag, and the last item leaves every flag at its default.
                return new HelpMeContactItemViewModel
                {
                    Items = new List<HelpMeContactItem>
                    {
                        new HelpMeContactItem
                        {
                            Item = "本日の料金が正しいか確認したい",
                            ServiceTicketViewFlag = false,
                            ServiceTicketPhotoViewFlag = true,
                            CarNumberViewFlag = true,
                            InTimeViewFlag = true
                        },
                        new HelpMeContactItem
                        {
                            Item = "過去の未払いが表示されている",
                            ServiceTicketViewFlag = false,
                            ServiceTicketPhotoViewFlag = false,
                            CarNumberViewFlag = true,
                            InTimeViewFlag = false
                        },
                        new HelpMeContactItem
                        {
                            Item = "返金対応をしてほしい",
                            ServiceTicketViewFlag = false,
                            ServiceTicketPhotoViewFlag = true,
                            CarNumberViewFlag = true,
                            InTimeViewFlag = true
                        },
                        new HelpMeContactItem
                        {
                            Item = "サービス券が反映されない",
                            ServiceTicketViewFlag = true,
                            ServiceTicketPhotoViewFlag = true,
                            CarNumberViewFlag = true,
                            InTimeViewFlag = true
                        },
                        new HelpMeContactItem
                        {
                            Item = "48時間以上のご利用の申し込み",
                            ServiceTicketViewFlag = false,
                            ServiceTicketPhotoViewFlag = false,
                            LongTermUseViewFlag = true,
                            CarNumberViewFlag = true,
                            InTimeViewFlag = false
                        },
                        new HelpMeContactItem
                        {
                            Item = "車両が表示されない",
                            ServiceTicketViewFlag = false,
                            ServiceTicketPhotoViewFlag = false,
                            CarNumberViewFlag = true,
                            InTimeViewFlag = true
                        },
                        new HelpMeContactItem
                        {
                            Item = "その他"
                        },
                    }
                } as TResult;
            }

            if (path.EndsWith(UriHelper.PUSHNOTIFICATION_GETPUSHHISTORIES))
            {
                var list = new List<PushHistory>();
                // Runs for i from 0 to 14 inclusive, giving 15 entries.
                for (var i = 0; i <= 14; i++)
                {
                    // Each text repeats its template i+1 times, and every copy carries the same i.
                    // Titles are then cut to 20 characters, and parking names and bodies to 100.
                    // For i = 1 the title is two 10-character copies, exactly 20, so the range
                    // slice keeps it whole.
                    var title = Enumerable.Aggregate(Enumerable.Range(0, i + 1).Select(x => $"通知の件名テキスト{i}"), (x, y) => x + y);
                    if (title.Length >= 20)
                    {
                        title = title[0..20];
                    }
                    var parkingName = Enumerable.Aggregate(Enumerable.Range(0, i + 1).Select(x => $"サンプル駐車場大手町店{i}"), (x, y) => x + y);
                    if (parkingName.Length >= 100)
                    {
                        parkingName = parkingName[0..100];
                    }
                    var body = Enumerable.Aggregate(Enumerable.Range(0, i + 1).Select(x => $"通知の本文テキスト{i}"), (x, y) => x + y);
                    if (body.Length >= 100)
                    {
                        body = body[0..100];
                    }
                    var id = i + 1;
                    // PushType cycles through id mod 3 (1, 2, 0, ...). Only ids where id mod 3 is
                    // 2 (2, 5, 8, 11, 14) are openable.
                    list.Add(new PushHistory
                    {
                        Id = (ulong)id,
                        PushType = (sbyte)(id % 3),
                        SendDateTime = DateTime.Now,
                        ParkingName = parkingName,
                        PushTitle = title,
                        PushBody = body,
                        PushUrl = "https://www.sample-parking.example/",
                        IsCanBeOpened = id % 3 == 2
                    });
                }
                // Sorted by id descending, so ids run from 15 down to 1.
                return new PushHistoryViewModel
                {
                    PushHistories =
                    Enumerable.OrderByDescending(list, x => x.Id)
                    .ToArray()

                } as TResult;
            }

            if (path.EndsWith(UriHelper.ACCOUNT_GETPAYMENTHISTORIES))
            {
                var list = new List<GetPaymentHistory>();
                for (var i = 0; i < 15; i++)
                {
                    var id = i + 1;
                    var method = "";
                    // id mod 4 picks one of four method labels, so ids 4, 8 and 12 share the first
                    // label and ids 1, 5, 9 and 13 the second.
                    switch (id % 4)
                    {
                        case 0: method = "クレジットカード"; break;
                        case 1: method = "LINE Pay"; break;
                        case 2: method = "メルペイ"; break;
                        case 3: method = "PayPay"; break;
                    }
                    // Amount is the id times 100, and the process date is the id times 100 minutes
                    // in the past. Id 15 is therefore 1500 minutes back, and lower ids are more
                    // recent.
                    list.Add(new GetPaymentHistory
                    {
                        Amount = id * 100,
                        Id = id,
                        ParkingName = $"サンプル駐車場大手町店 様 -{id * 10000}",
                        PayMethod = method,
                        ProcessDate = DateTime.Now.AddMinutes(-id * 100)
                    });
                }
                return new GetPaymentHistoryViewModel
                {
                    HistoryStartDateMessage = "※本記載の内容は2023年8月14日以降の支払いが発生したものです",
                    PaymentHistories = list.ToArray()

                } as TResult;
            }

            // Returns the instance made at the start for unmatched paths, and for matched ones
            // whose method check failed.
            return inst;
        }
        /// <summary>
        /// Reads a resource embedded in the executing assembly by its full manifest name and
        /// returns its bytes, or null when no resource has that name. The buffer is sized from the
        /// stream length and filled with one Read call.
        /// </summary>
        public static byte[] GetImageByte(string filename = _FILE_CAR_ICON)
        {
            byte[] dataArray = null;

            var assembly = Assembly.GetExecutingAssembly();
            using (Stream inputStream = assembly.GetManifestResourceStream(filename))
            {
                if (inputStream != null)
                {
                    var fileSize = inputStream.Length;
                    dataArray = new byte[fileSize];
                    inputStream.Read(dataArray, 0, (int)fileSize);
                }
                return dataArray;
            }
        }

        private static void RaiseServerShowError(HttpStatusCode statusCode = HttpStatusCode.BadRequest)
        {
            // Status defaults to 400.
            throw new ServerShowErrorException(statusCode);
        }
        private static void RaiseTokenError(string message = "Dummy Token Error Test")
        {
            // Throws the app's AuthenticationException with the given message.
            throw new AuthenticationException(message);
        }
        private static void RaiseHttpError(
            HttpStatusCode statusCode = HttpStatusCode.InternalServerError,
            string message = "Dummy HTTP Error Test")
        {
            // Status defaults to 500.
            throw new HttpStatusCodeException(statusCode, message);
        }
        private static void RaiseServerError(
            string errorId = "SERVER_ErrorMaintenance1",
            string message = "DummyTest")
        {
            // Status code, error code and message all come from _errorDictionary. An id missing
            // from the table throws KeyNotFoundException instead of the server error. The default
            // id maps to 503 with code 0.
            throw
                new ServerErrorException(
                    (HttpStatusCode)_errorDictionary[errorId].StatusCode,
                    message,
                    new ErrorModel
                    {
                        Code = _errorDictionary[errorId].Code,
                        Message = _errorDictionary[errorId].Message,
                    });
        }
        private static void RaiseGmoError(
            bool congestion = true,
            string message = "Dummy GMO Error Test")
        {
            // Always status 402 with error code EX01. congestion chooses between the congestion
            // info constant and an empty string.
            throw
                new GMOErrorException(
                    HttpStatusCode.PaymentRequired,
                    message,
                    new GMOErrorModel
                    {
                        ErrCode = "EX01",
                        ErrInfo = congestion ? Constants.CONGESTION_ERROR1 : "",
                    });
        }

        /// <summary>
        /// One row of the error table. Code goes into the ErrorModel, StatusCode is cast to
        /// HttpStatusCode, and Message is passed through.
        /// </summary>
        public class ErrorReturn
        {
            public int Code { get; set; }
            public int StatusCode { get; set; }
            public string Message { get; set; }
        }
        /// <summary>
        /// Filled during type initialization, which calls GetResx for the two maintenance messages.
        /// The parking entry sets no Message, so it stays null.
        /// </summary>
        private static readonly Dictionary<string, ErrorReturn> _errorDictionary = new Dictionary<string, ErrorReturn>
        {
            { "SERVER_ErrorMaintenance1", new ErrorReturn
            {
                Code = 0, StatusCode = 503, Message = ResourceUtils.GetResx("SERVER_ErrorMaintenance1")
            }},
            { "SERVER_ErrorMaintenance2", new ErrorReturn
            {
                Code = 1, StatusCode = 503, Message = ResourceUtils.GetResx("SERVER_ErrorMaintenance2")
            }},
            { "SERVER_ErrorParking", new ErrorReturn
            {
                Code = 99, StatusCode = 406
            }},
        };

        /// <summary>
        /// Resolved from the Prism container during type initialization, so the application
        /// container must exist before any member of this class is first touched.
        /// </summary>
        private static ILoggerService Logger { get; set; } = Prism.PrismApplicationBase.Current.Container.Resolve(typeof(ILoggerService)) as ILoggerService;

        /// <summary>
        /// Poll counter for the payment status branch. It stays between 0 and 3 and is reset on
        /// completion.
        /// </summary>
        private static int statusCnt = 0;
        /// <summary>
        /// Counts fee checkouts. Its parity sets the next fee and whether unpaid data comes back
        /// empty.
        /// </summary>
        private static int feeCnt = 0;
        /// <summary>
        /// Shared between the save, delete and search card branches across both overloads.
        /// </summary>
        private static bool isCardSaved = false;
    }
}

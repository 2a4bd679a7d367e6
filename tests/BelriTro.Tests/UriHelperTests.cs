/*
 * Each assert shows one rule of the ToQueryString extension: unset values are dropped, nested
 * objects are prefixed with the property name, and arrays repeat the key.
 */
using System;
using BelriTro.Helpers;
using BelriTroApiModels.Models.ReqestModels;
using Xunit;

namespace BelriTro.Tests
{
    /// <summary>
    /// The query string that every GET and DELETE request of the app carries.
    /// </summary>
    public class UriHelperTests
    {
        [Fact]
        public void QueryStringSkipsEmptyValuesFlattensNestedObjectsAndRepeatsArrays()
        {
            var unpaid = new UnpaidReqestModelV7 { ParkingId = 3, Key = "k 1", LicensePlate = new LicensePlateNonVaridReqestModel { Place = "品川", ClassNumber = "300", Number = "1234" } };
            // Kana is unset and missing from the result. The space becomes "+" and the kanji are
            // percent-encoded as UTF-8.
            Assert.Equal("?ParkingId=3&Key=k+1&LicensePlate.Place=%E5%93%81%E5%B7%9D&LicensePlate.ClassNumber=300&LicensePlate.Number=1234", unpaid.ToQueryString());

            var byTime = new SearchByTimeReqestModel { Time = new DateTime(2024, 1, 2, 3, 4, 5), ViewNumber = 10, PageNumber = 1 };
            // DateTime values are written as yyyyMMddHHmmss.
            Assert.Equal("?Time=20240102030405&ViewNumber=10&PageNumber=1", byTime.ToQueryString());

            // Works on anonymous objects too.
            Assert.Equal("?Ids=1&Ids=2", new { Ids = new[] { 1, 2 } }.ToQueryString());
            // Nothing set gives the empty string, without a "?".
            Assert.Equal("", new SearchByTimeReqestModel().ToQueryString());
        }
    }
}

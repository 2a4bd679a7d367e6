/*
 * Search at a given time for one parking lot, paged with ViewNumber limited to 1 to 10 and
 * PageNumber at least 1.
 */
using BelriTroApiModels.CustomAttribute;
using System;
using System.ComponentModel.DataAnnotations;

namespace BelriTroApiModels.Models.ReqestModels;

public class SearchByTimeReqestModel
{
    [CustomRequired] public int ParkingId { get; set; }
    [CustomRequired] public DateTime Time { get; set; }
    [CustomRequired, Range(1, 10)]
    public int ViewNumber { get; set; }
    [CustomRequired, Range(1, int.MaxValue)]
    public int PageNumber { get; set; }
}

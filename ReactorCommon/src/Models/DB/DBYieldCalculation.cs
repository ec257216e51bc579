/*
 * Stores one finished yield calculation in Realm with its inputs, results and time. Realm rejects
 * a second object with an existing Id unless it is added as an update.
 */
using System;
using Realms;
using Reactor.Common.Enums;

namespace Reactor.Common.Models.DB
{
    public class DBYieldCalculation : RealmObject
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string IMEI { get; set; }
        public DateTimeOffset CalculationDateTime { get; set; }
        public float BoardFeet { get; set; }
        public float Gallons { get; set; }
        public float MaterialYield { get; set; }
        public long Cycles { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
        public float AverageThickness { get; set; }
    }
}

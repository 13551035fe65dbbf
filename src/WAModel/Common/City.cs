/*
 * Holds a city row with its code, its country's code and its name, all as text.
 */
using System;
namespace QuasaLia.WAModel.Common
{
    /// <summary>
    /// 实体类:City
    /// </summary>
    public class City
    {
        public string CityCode { get; set; }
        public string CountryCode { get; set; }
        public string CityName { get; set; }
    }
}

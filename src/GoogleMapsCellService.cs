using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using GPSTracer.WebService;
using Microsoft.Wireless;

namespace GPSTracer
{
    /// <summary>
    /// Looks a cell up at the cell-location web service (the setting CellLocationService in the
    /// program's config file): the cell is posted as JSON and the answer carries "lat" and "lng".
    /// </summary>
    class GoogleMapsCellService
    {
        /// <summary>
        /// Returns the cell's position in B (latitude) and L (longitude), or null when the service
        /// does not know the cell or cannot be reached.
        /// </summary>
        public static GPSLocation GetLocation(CellTowerInfo cell)
        {
            try
            {
                string strRequest = string.Format("{{\"cellTowers\":[{{\"cellId\":{0},\"locationAreaCode\":{1},\"mobileCountryCode\":{2},\"mobileNetworkCode\":{3}}}]}}",
                    cell.TowerId, cell.LocationAreaCode, cell.MobileCountryCode, cell.MobileNetworkCode);
                byte[] data = Encoding.UTF8.GetBytes(strRequest);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["CellLocationService"]);
                request.Method = "POST";
                request.ContentType = "application/json";
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }

                string strAnswer;
                // An unknown cell is answered with 404, which arrives here as a WebException.
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    strAnswer = reader.ReadToEnd();
                }

                Match lat = Regex.Match(strAnswer, "\"lat\"\\s*:\\s*(-?[0-9.]+)");
                Match lng = Regex.Match(strAnswer, "\"lng\"\\s*:\\s*(-?[0-9.]+)");
                if (!lat.Success || !lng.Success)
                {
                    return null;
                }

                GPSLocation location = new GPSLocation();
                location.B = double.Parse(lat.Groups[1].Value, CultureInfo.InvariantCulture);
                location.L = double.Parse(lng.Groups[1].Value, CultureInfo.InvariantCulture);
                return location;
            }
            catch
            {
                return null;
            }
        }
    }
}

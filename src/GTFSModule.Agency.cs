/*
 * Parses the GTFS agency table into Agency objects held in a static list. BuildAllDataFromFile
 * reads a CSV file with SimpleCSV and runs BuildAllData as a nested coroutine. BuildAllData maps
 * each data row to its header labels and builds one Agency per row, and the constructor registers
 * that Agency in All. The loop gives control back to the frame loop whenever more than
 * maxYieldDuration seconds of real time have passed.
 */
using System.Collections;
using System.Collections.Generic;

public partial class GTFSModule
{
    public class Agency
    {
        /// <summary>
        /// Grows with every loaded feed, is not cleared anywhere in this class, and has no lookup
        /// by id.
        /// </summary>
        public static List<Agency> All = new List<Agency>();

        public readonly string Id;
        public readonly string Name;
        public readonly string Url;
        public readonly string Timezone;
        public readonly string Lang;
        public readonly string Phone;
        public readonly string FareUrl;
        public readonly string Email;

        public Agency(string id, string name, string url, string timezone, string lang, string phone, string fareUrl, string email)
        {
            Id = id;
            Name = name;
            Url = url;
            Timezone = timezone;
            Lang = lang;
            Phone = phone;
            FareUrl = fareUrl;
            Email = email;
            All.Add(this);
        }

        public static IEnumerator BuildAllData(List<List<string>> csvTable)
        {
            // Row 0 is the header, and each label names the column at the same index in later
            // rows; a data row shorter than the header throws.
            List<string> labels = csvTable[0];
            float lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
            for (int i = 1; i < csvTable.Count; i++)
            {
                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                for (int j = 0; j < labels.Count; j++)
                {
                    string label = labels[j];
                    string value = csvTable[i][j];
                    keyValuePairs[label] = value;
                }
                // agency_name, agency_url and agency_timezone use the indexer and throw
                // KeyNotFoundException if the column is absent; the optional columns fall back to
                // an empty string.
                _ = new Agency(keyValuePairs.TryGetValue("agency_id", out string id) ? id : "",
                    keyValuePairs["agency_name"],
                    keyValuePairs["agency_url"],
                    keyValuePairs["agency_timezone"],
                    keyValuePairs.TryGetValue("agency_lang", out string lang) ? lang : "",
                    keyValuePairs.TryGetValue("agency_phone", out string phone) ? phone : "",
                    keyValuePairs.TryGetValue("agency_fare_url", out string fareurl) ? fareurl : "",
                    keyValuePairs.TryGetValue("agency_email", out string email) ? email : ""
                    );

                if (UnityEngine.Time.realtimeSinceStartup - lastYieldStartTime > GTFSModule.maxYieldDuration)
                {
                    lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
                    yield return null;
                }
            }

            yield return null;
        }
        public static IEnumerator BuildAllDataFromFile(string csvFilePath)
        {
            List<List<string>> csvTable = SimpleCSV.ParseFile(csvFilePath, GTFSModule.csvSeparator);
            yield return BuildAllData(csvTable);
        }
    }
}

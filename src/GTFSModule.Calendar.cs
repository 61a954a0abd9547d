/*
 * Loads the GTFS calendar table, which gives each service a weekly pattern of running days within
 * a date range, and lets callers look a service up by id. BuildAllData turns every CSV row into a
 * Calendar, and the constructor adds it to both All and AllById. Routes.GetStopTimes later calls
 * GetService and IsAvailable to decide whether a trip runs on the current day.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public partial class GTFSModule
{
    public class Calendar
    {
        public readonly static List<Calendar> All = new List<Calendar>();
        /// <summary>
        /// Keyed by service_id; a later row with the same id replaces the earlier entry here, while
        /// All keeps both.
        /// </summary>
        public readonly static Dictionary<string,Calendar> AllById = new Dictionary<string,Calendar>();
        public readonly string Id;
        public readonly DateTime StartDate;
        public readonly DateTime EndDate;
        public readonly bool Monday;
        public readonly bool Tuesday;
        public readonly bool Wednesday;
        public readonly bool Thursday;
        public readonly bool Friday;
        public readonly bool Saturday;
        public readonly bool Sunday;


        public Calendar(string id, bool monday, bool tuesday, bool wednesday, bool thursday, bool friday, bool saturday, bool sunday, DateTime startDate, DateTime endDate)
        {
            Id = id;
            Monday = monday;
            Tuesday = tuesday;
            Wednesday = wednesday;
            Thursday = thursday;
            Friday = friday;
            Saturday = saturday;
            Sunday = sunday;
            StartDate = startDate;
            EndDate = endDate;
            All.Add(this);
            AllById[id] = this;
        }

        /// <summary>
        /// Maps a DayOfWeek to the matching flag, so a calendar with only Saturday and Sunday set
        /// returns true for DayOfWeek.Sunday and false for DayOfWeek.Monday.
        /// </summary>
        public bool IsAvailable(DayOfWeek day)
        {
            switch(day)
            {
                case DayOfWeek.Monday:
                    return Monday;

                case DayOfWeek.Tuesday:
                    return Tuesday;

                case DayOfWeek.Wednesday:
                    return Wednesday;

                case DayOfWeek.Thursday:
                    return Thursday;

                case DayOfWeek.Friday:
                    return Friday;

                case DayOfWeek.Saturday:
                    return Saturday;

                case DayOfWeek.Sunday:
                    return Sunday;
            }
            // Reached only for a value outside the seven named days.
            return false;
        }

        /// <summary>
        /// Returns null rather than throwing when the id has no calendar row; the caller then
        /// treats the service as not running by calendar.
        /// </summary>
        public static Calendar GetService(string id)
        {
            if (AllById.TryGetValue(id, out Calendar calendar))
            {
                return calendar;
            }
            return null;
        }

        public static IEnumerator BuildAllData(List<List<string>> csvTable)
        {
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
                // Dates must be eight digits in yyyyMMdd form; ParseExact throws on anything else,
                // and that ends the coroutine for the rest of the file.
                DateTime startDate = DateTime.ParseExact(keyValuePairs["start_date"], "yyyyMMdd", CultureInfo.InvariantCulture);
                DateTime endDate = DateTime.ParseExact(keyValuePairs["end_date"], "yyyyMMdd", CultureInfo.InvariantCulture); ;

                // A weekday flag is true only for the exact string "1"; "0", an empty cell or any
                // other text gives false.
                _ = new Calendar(keyValuePairs["service_id"],
                    (keyValuePairs["monday"] == "1"),
                    (keyValuePairs["tuesday"] == "1"),
                    (keyValuePairs["wednesday"] == "1"),
                    (keyValuePairs["thursday"] == "1"),
                    (keyValuePairs["friday"] == "1"),
                    (keyValuePairs["saturday"] == "1"),
                    (keyValuePairs["sunday"] == "1"),
                    startDate,
                    endDate
                );

                // Real-time budget check shared with the other table builders: after more than
                // maxYieldDuration seconds, yield one frame and restart the timer.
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

/*
 * Loads the GTFS calendar_dates table of per-date exceptions to a service and indexes each one by
 * service id plus date. Routes.GetStopTimes asks GetService for the current day's exception. When
 * one exists, its ExceptionType overrides the weekly calendar: 1 means the service runs that day,
 * and any other value means it does not.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public partial class GTFSModule
{
    public class CalendarDates
    {
        public static List<CalendarDates> All = new List<CalendarDates>();
        public readonly static Dictionary<string, CalendarDates> AllById = new Dictionary<string, CalendarDates>();
        public readonly string ServiceId;
        public readonly DateTime Date;
        public readonly int ExceptionType;

        public CalendarDates(string serviceId, DateTime date, int exceptionType)
        {
            ServiceId = serviceId;
            Date = date;
            ExceptionType = exceptionType;
            All.Add(this);
            // The key is the service id followed directly by the date as yyyyMMdd, so a second row
            // for the same service and day replaces the first in the index, while All keeps both.
            AllById[serviceId + date.ToString("yyyyMMdd")] = this;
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
                int exceptionType = 2;
                // A row whose exception_type is not an integer is skipped entirely after the
                // warning, so no exception is recorded for that date.
                if (!int.TryParse(keyValuePairs["exception_type"], out exceptionType))
                {
                    UnityEngine.Debug.LogWarning("Valeur non interprétable en 'int' pour 'exception_type'. Service concerné considéré comme retiré par defaut.");
                    continue;

                }
                DateTime date = DateTime.ParseExact(keyValuePairs["date"], "yyyyMMdd", CultureInfo.InvariantCulture);

                _ = new CalendarDates(keyValuePairs["service_id"],
                    date,
                    exceptionType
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

        /// <summary>
        /// Formats only the date part, so any time of day in date matches that day's row; returns
        /// null when the service has no exception on that day.
        /// </summary>
        public static CalendarDates GetService(string id, DateTime date)
        {
            if (AllById.TryGetValue(id + date.ToString("yyyyMMdd"), out CalendarDates calendarDates))
            {
                return calendarDates;
            }
            return null;
        }
    }
}

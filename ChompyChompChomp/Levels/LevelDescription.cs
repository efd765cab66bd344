/*
 * Describes a selectable level and works out once, at construction and from today's date, whether
 * it is inside its active window.
 */
using System;

namespace LorlaZa.ChompyChompChomp.Levels
{
    internal struct LevelDescription
    {
        internal readonly bool Active;
        internal readonly string Name;
        internal readonly string PreviewTextureName;
        internal readonly int ResourcePool;
        internal readonly string Theme;
        internal readonly bool Trial;

        internal LevelDescription(string theme, string name, string previewTextureName, int resourcePool, bool trial, DateTime activeStartDate, DateTime activeEndDate)
        {
            Theme = theme;
            Name = name;
            PreviewTextureName = previewTextureName;
            ResourcePool = resourcePool;
            Trial = trial;

            DateTime date = DateTime.Today;

            // Only the month and day of the given dates are used; the window is first placed in
            // the current year.
            DateTime startDate = new DateTime(date.Year, activeStartDate.Month, activeStartDate.Day);
            DateTime endDate = new DateTime(date.Year, activeEndDate.Month, activeEndDate.Day);

            // An end month before the start month means the window wraps over the year end: with 1
            // Dec to 6 Jan, on 3 Jan it runs from last year's 1 Dec, and on 10 Dec it ends on next
            // year's 6 Jan.
            if (activeEndDate.Month < activeStartDate.Month)
            {
                if (date.Month <= activeEndDate.Month)
                {
                    startDate = new DateTime(date.Year - 1, activeStartDate.Month, activeStartDate.Day);
                    endDate = new DateTime(date.Year, activeEndDate.Month, activeEndDate.Day);
                }
                else
                {
                    startDate = new DateTime(date.Year, activeStartDate.Month, activeStartDate.Day);
                    endDate = new DateTime(date.Year + 1, activeEndDate.Month, activeEndDate.Day);
                }
            }

            // A MinValue start with a MaxValue end marks the level as always active.
            Active = ((date >= startDate && date <= endDate) || (activeStartDate == DateTime.MinValue && activeEndDate == DateTime.MaxValue));
        }
    }
}

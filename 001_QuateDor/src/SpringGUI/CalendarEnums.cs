/*
 * Calendar granularity from day to year, and a standard or Chinese display style.
 */
namespace SpringGUI
{
    public enum E_CalendarType
    {
        Day = 0,
        Month = 1,
        Year = 2,
    }

    public enum E_DisplayType
    {
        Standard = 0,
        Chinese = 1,
    }
}

/*
 * Builds the date lists a calendar widget shows: a fixed 42-cell month grid padded with days from
 * the neighbouring months, the twelve months of a year, and a twelve-year span for the decade
 * page. The methods share no state and each depends only on its argument, so they can be called in
 * any order.
 */
using System;
using System.Collections.Generic;

namespace SpringGUI
{
    public class CalendarData
    {
        /// <summary>
        /// Return all days for given month
        /// 获取指定月份的所有日期
        /// </summary>
        public List<DateTime> Days(DateTime month)
        {
            //Include [day in month | last days in previous month | first days in next month]
            //包含当月所有的天 | 前个月的最后几天 | 后个月的前几天
            List<DateTime> list = new List<DateTime>();

            //The month you want to get
            //要获取的某月日期
            DateTime firstDate = new DateTime(month.Year, month.Month, 1);
            var firstDayOfWeek = firstDate.DayOfWeek;
            // Sunday is 0 in DayOfWeek and is remapped to 7, so a month that starts on Sunday is
            // preceded by a full week of the previous month.
            int firstDayWeek = (int)firstDayOfWeek;
            //添加了对周日的替换成星期七
            if (firstDayWeek.Equals(0))
            {
                firstDayWeek = 7;
            }
            //Add the missing day of pre month, the monday is the first day of week in chinese.
            //根据该月1号所在的那天添加上个月缺失的几天，中国习惯由周一开始
            for (int i = firstDayWeek; i > 0; i--)
            {
                // Counting i down gives the earlier days in ascending order.
                list.Add(firstDate.AddDays(-i));
            }
            //Add days of this month and first days of next month
            //添加当月天数和下个月的前几天
            for (int i = 0; i < (42 - firstDayWeek); i++)
            {
                list.Add(firstDate.AddDays(i));
            }
            //Finally has all dates to display on the month page
            //最终展示在月面板上的所有日期
            return list;
        }

        //Get all dates to display on the year page
        //获取要展示在年面板上的所有月份
        public List<DateTime> Months(DateTime year)
        {
            List<DateTime> list = new List<DateTime>();
            // From the january of specified year begin to add month
            // 从指定年的一月份开始添加
            DateTime firstTime = new DateTime(year.Year, 1, 1);
            // Only the year of the argument is used, and every entry falls on the 1st, so
            // AddMonths never has to clamp a day.
            list.Add(firstTime);
            for (int i = 1; i < 12; i++)
            {
                //AddMonths: not only add month value, but also change date at the year, month ...
                //AddMonths 不只是添加月份值，还会变动这一年中的年月日等相应的值
                list.Add(firstTime.AddMonths(i));
            }
            //Finally has all months to display on the year page
            //最终展示在年面板上的所有月份
            return list;
        }

        //Get all years to display on the decade page
        //获取要展示在年代面板上的所有年份
        public List<DateTime> Years(DateTime year)
        {
            List<DateTime> list = new List<DateTime>();
            //Add pre five year's number
            //添加前五年的数字
            for (int i = 5; i > 0; i--)
            {
                // Unlike Months, the argument's month and day are kept; AddYears clamps a February
                // 29 to February 28 in non-leap years.
                list.Add(year.AddYears(-i));
            }
            //Add next seven year's number (contains the current year)
            //添加后七年的数字 （包含当前年份）
            for (int i = 0; i < 7; i++)
            {
                // Five earlier years plus this loop's seven give twelve entries in ascending
                // order, e.g. 2015 to 2026 for 2020.
                list.Add(year.AddYears(i));
            }
            //Finally has all years to display on the decade page
            //最终展示在年代面板上的所有年份
            return list;
        }

    }
}

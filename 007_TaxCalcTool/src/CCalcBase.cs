/*
 * Counts the months between two dates packed as yyyymmdd integers, such as 20190401, for use by
 * shared calculation code. The public Kiri passes false for both flags to the private overload.
 * That overload splits each date into year, month and day, takes the calendar-month difference,
 * and then adjusts it by comparing the days of the month. Two counts are built side by side:
 * m_Kikan, which the public overload returns, and m_Kikan2, which is returned only when bFrag is
 * true. No state is kept between calls.
 */
namespace TaxCalcTool
{
    /// <summary>
    /// CCalcBaseクラスの代替
    /// 
    /// 共通プログラムから使う必要がある Kiri だけを移行する。
    /// 
    /// Kiri はここに設ける。
    /// </summary>
    internal static class CCalcBase
    {
        /// <summary>
        /// 月数を取得する
        /// </summary>
        /// <param name="lKisyu">開始年月日</param>
        /// <param name="lKimatu">終了年月日</param>
        /// <returns>月数</returns>
        public static int Kiri(int lKisyu, int lKimatu)
        {
            //戻値	m_Kikan: 月数 
            return Kiri(lKisyu, lKimatu, false, false);
        }

        /// <summary>
        /// 月数を取得する(自動算出フラグ用)
        /// </summary>
        /// <param name="lKisyu">開始年月日</param>
        /// <param name="lKimatu">終了年月日</param>
        /// <param name="bHasu">月数の端数を丸める</param>
        /// <param name="bFrag">自動:true、直接:false</param>
        /// <returns>月数</returns>
        private static int Kiri(int lKisyu, int lKimatu, bool bHasu, bool bFrag)
        {
            //戻値	m_Kikan: 月数 
            int lKimatu2 = 0;
            // m_Kikan is the count returned to the public overload, and m_Kikan2 is a stricter
            // count worked out alongside it; both stay 0 when the end date comes before the start.
            int m_Kikan = 0;
            int m_Kikan2 = 0;
            int nengetuhi = 0;
            int kisyu1 = 0;
            int kimatu1 = 0;
            int ktnen = 0;
            int ktmon = 0;
            int ktday = 0;
            int karin = lKisyu;
            lKimatu2 = lKimatu;
            // Splits the start date by integer division and remainder: 20190415 gives year 2019,
            // month 4 and day 15.
            kisyu1 = karin / 10000;
            ktmon = karin / 100;
            ktmon = ktmon % 100;
            ktday = karin % 100;
            // Splits the end date the same way; ktnen holds the end month and nengetuhi the end
            // day.
            kimatu1 = lKimatu2 / 10000;
            ktnen = lKimatu2 / 100;
            ktnen = ktnen % 100;
            nengetuhi = lKimatu2 % 100;

            //年月差
            long ikensuu = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
            /**************ファンクション開始*************/
            if (ikensuu == 0)
            {
                // Same calendar month: an end day before the start day gives 0, otherwise one
                // month, e.g. 20190401 to 20190430 gives m_Kikan 1.
                if ((nengetuhi - ktday) < 0)
                {
                    m_Kikan = 0;
                    m_Kikan2 = 0;
                }
                else
                {
                    m_Kikan = 1;
                    // With bHasu the stricter count drops this single partial month to 0.
                    if (bHasu)
                    {
                        m_Kikan2 = 0;
                    }
                    else
                    {
                        m_Kikan2 = 1;
                    }
                }
            }
            else if (ikensuu < 0)
            {
                // End month before the start month: both counts are 0.
                m_Kikan = 0;
                m_Kikan2 = 0;
            }
            else if ((ikensuu <= 12) || (ikensuu > 12))
            {
                // This condition holds for any positive month difference; ikensuu is reused here
                // as start day minus end day, and its sign picks the branch below.
                ikensuu = (ktday) - (nengetuhi);
                //逆年月日
                if (ikensuu < 0)
                {
                    //2月
                    if (kimatu1 % 4 == 0 && ktday == 1)
                    {
                        // Start on day 1 with an end year divisible by 4: an end day that is the
                        // last day of its month, with February taken as 29 days, counts the end
                        // month fully in both results.
                        if ((ktnen == 1 && nengetuhi == 31) || (ktnen == 2 && nengetuhi == 29)
                            || (ktnen == 3 && nengetuhi == 31) || (ktnen == 4 && nengetuhi == 30)
                            || (ktnen == 5 && nengetuhi == 31) || (ktnen == 6 && nengetuhi == 30)
                            || (ktnen == 7 && nengetuhi == 31) || (ktnen == 8 && nengetuhi == 31)
                            || (ktnen == 9 && nengetuhi == 30) || (ktnen == 10 && nengetuhi == 31)
                            || (ktnen == 11 && nengetuhi == 30) || (ktnen == 12 && nengetuhi == 31))
                        {
                            // Example: 20190401 to 20200331 gives a difference of 11 months, and
                            // ending on 31 March makes both counts 12.
                            m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                        }
                        else
                        {
                            // Ending short of the month end: m_Kikan still counts the started end
                            // month, while m_Kikan2 does not.
                            m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                        }
                    }
                    else if (kimatu1 % 4 != 0 && ktday == 1)
                    {
                        // Same check for an end year not divisible by 4, with February taken as 28
                        // days.
                        if ((ktnen == 1 && nengetuhi == 31) || (ktnen == 2 && nengetuhi == 28)
                            || (ktnen == 3 && nengetuhi == 31) || (ktnen == 4 && nengetuhi == 30)
                            || (ktnen == 5 && nengetuhi == 31) || (ktnen == 6 && nengetuhi == 30)
                            || (ktnen == 7 && nengetuhi == 31) || (ktnen == 8 && nengetuhi == 31)
                            || (ktnen == 9 && nengetuhi == 30) || (ktnen == 10 && nengetuhi == 31)
                            || (ktnen == 11 && nengetuhi == 30) || (ktnen == 12 && nengetuhi == 31))
                        {
                            m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                        }
                        else
                        {
                            m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                        }
                    }
                    else
                    {
                        // Start day after the 1st but before the end day: 20190415 to 20190520
                        // gives a difference of 1, so m_Kikan is 2 and m_Kikan2 is 1.
                        m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                        m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                    }

                }
                else if (ikensuu == 0)
                {
                    // Equal days: 20190415 to 20190715 gives a difference of 3, so m_Kikan2 is 3
                    // and m_Kikan is 4; with a positive difference both inner branches give these
                    // same values.
                    int gokei = ktnen - ktmon;

                    if (gokei == 0)
                    {
                        if ((kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon)) != 0)
                        {
                            m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                        }
                        else
                        {
                            m_Kikan = 0;
                            m_Kikan2 = 0;
                        }
                    }
                    else
                    {
                        m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                        m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon) + 1;
                    }
                }
                else if (kimatu1 % 4 == 0)
                {
                    // Start day after the end day: m_Kikan is the bare month difference, and an
                    // end on 29 February keeps m_Kikan2 equal to it.
                    if (ktnen == 2 && nengetuhi == 29)
                    {
                        if ((ktday - nengetuhi) >= 1)
                        {
                            m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                        }
                        else
                        {
                            m_Kikan2 = (kimatu1 * 12 + ktnen) - (kisyu1 * 12 + ktmon) - 1;
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                        }
                    }

                    else if ((ktday - nengetuhi) == 1)
                    {
                        // An end day exactly one before the start day also keeps both counts
                        // equal, e.g. 20200415 to 20200514 gives 1 and 1.
                        m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                        m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                    }
                    else
                    {
                        // Otherwise m_Kikan2 is one less: 20200420 to 20200514 gives m_Kikan 1 and
                        // m_Kikan2 0.
                        m_Kikan2 = (kimatu1 * 12 + ktnen) - (kisyu1 * 12 + ktmon) - 1;
                        m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                    }
                }
                else
                {
                    // Same rules for an end year not divisible by 4, with 28 February as the month
                    // end.
                    if (ktnen == 2 && nengetuhi == 28)
                    {
                        if ((ktday - nengetuhi) >= 1)
                        {
                            m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                        }
                        else
                        {
                            m_Kikan2 = (kimatu1 * 12 + ktnen) - (kisyu1 * 12 + ktmon) - 1;
                            m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                        }
                    }

                    else if ((ktday - nengetuhi) == 1)
                    {
                        m_Kikan2 = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                        m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                    }
                    else
                    {
                        m_Kikan2 = (kimatu1 * 12 + ktnen) - (kisyu1 * 12 + ktmon) - 1;
                        m_Kikan = kimatu1 * 12 + ktnen - (kisyu1 * 12 + ktmon);
                    }
                }
            }

            // bFrag selects the stricter count; the public overload passes false and so gets
            // m_Kikan.
            if (bFrag)
            {
                return m_Kikan2;
            }
            else
            {
                return m_Kikan;
            }
        }
    }
}

/*
 * Replaces the contract-slot digit in a product code with the current contract text, using two
 * sets of text files from one directory. SetPath must run first: five dated files give today's
 * line for each file index, and five listing files map each three-character product to one of
 * those indexes. GetNowMonSymbol splits that index's line on '|' and picks the piece the digit
 * selects. Read failures are only recorded in ErrorMessage.
 */
using System;
using System.Collections.Generic;

namespace Fenvivia
{
    public class CConSmybol
    {
        /// <summary>
        /// Today's line from each dated file, by file index 0 to 4.
        /// </summary>
        string[] m_strConMon;

        /// <summary>
        /// Maps each three-character product code to the index of the dated file it uses.
        /// </summary>
        Dictionary<string, int> m_DiSymFile;

        /// <summary>
        /// Holds only the latest failure, because each catch overwrites it.
        /// </summary>
        public string ErrorMessage { get; private set; }

        public CConSmybol()
        {
            m_strConMon = new string[5];

            m_DiSymFile = new Dictionary<string, int>();

            ErrorMessage = "";
        }

        /// <summary>
        /// 設定Con檔案
        /// </summary>
        /// <param name="strDirPath">Con檔目錄路徑</param>
        private void SetConFile(string strDirPath)
        {
            SYSTEMTIME tAllSystemTime;

            tAllSystemTime = new SYSTEMTIME();
            CSysTime.GetLocalTime(ref tAllSystemTime);

            String strYear = String.Format("{0}", tAllSystemTime.wYear);

            try
            {
                // One failed read leaves the loop, so later slots stay null.
                for (int i = 0; i < 5; i++)
                {
                    String strConPath = strDirPath + "\\FO" + strYear + "_" + i + ".txt";

                    string[] tLine = System.IO.File.ReadAllLines(strConPath);

                    // Each month gets 31 lines, so 5 March reads index (3-1)*31 + 5-1 = 66 of
                    // every file.
                    int tnDay = ((tAllSystemTime.wMonth - 1) * 31) + tAllSystemTime.wDay - 1;

                    m_strConMon[i] = tLine[tnDay];
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "SetConFile : " + ex.Message;
            }
        }

        /// <summary>
        /// 設定商品矩陣檔案
        /// </summary>
        /// <param name="strDirPath">Con檔目錄路徑</param>
        private void SetSymFile(string strDirPath)
        {
            for (int i = 0; i < 5; i++)
            {
                String strConPath = strDirPath + "\\FO_" + i + ".txt";


                try
                {
                    string[] lines = System.IO.File.ReadAllLines(strConPath);
                    foreach (string strLines in lines)
                    {
                        // Dictionary.Add throws on a product already added; the catch then skips
                        // the rest of this file and goes on to the next one.
                        m_DiSymFile.Add(strLines, i);
                    }
                }
                catch (Exception ex)
                {
                    ErrorMessage = "SetSymbol : " + ex.Message;
                }
            }
        }

        public void SetPath(string strPath)
        {
            SetConFile(strPath);
            SetSymFile(strPath);
        }


        /// <summary>
        /// 取得目前月份名稱
        /// </summary>
        /// <param name="strSymbol">AAAx 代碼</param>
        public string GetNowMonSymbol(string strSymbol)
        {
            // Codes pass only when they are exactly four characters long, or longer with '_' at
            // index 4.
            if (strSymbol.Length < 4 || (strSymbol.Length != 4 && strSymbol[4] != '_'))
            {
                //不含兩碼則直接回傳
                return strSymbol;
            }

            int nCon;

            string strSym = strSymbol.Substring(0, 3);    //取得前三碼  商品名

            string strConMon = strSymbol.Substring(3, 1); //取得第四碼  期貨到期月

            string strDay = strSymbol.Substring(4, strSymbol.Length - 4);//取得AA_2?????

            if (!m_DiSymFile.TryGetValue(strSym, out nCon))//取出Con檔Index
            {
                //若該商品不存在矩陣檔中則直接回傳  合約對到ATP有分別特別註明的清單
                return strSymbol;
            }

            string[] strConNoWY = m_strConMon[nCon].Split('|'); //取得離結算日最近的商品月份數字

            // int.Parse throws if the fourth character is not a digit.
            string tStrPara = strConNoWY[int.Parse(strConMon)];

            if ("  " == tStrPara)
            {
                return strSymbol;//若該商品不存在矩陣檔中則直接回傳
            }

            // For "ABC1_X", product "ABC" and digit 1 pick the second piece P, so the result is
            // "ABC" + P + "_X".
            string strNowMon = strSym + strConNoWY[int.Parse(strConMon)] + strDay;

            return strNowMon;
        }
    }
}

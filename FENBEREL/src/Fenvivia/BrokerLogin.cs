/*
 * Base for broker logins that must first pass a licensing server. The constructor settles on the
 * primary licensing domain or its backup. Requests to that server are texts XOR-ed with a fixed
 * key and Base64-encoded, sent by HttpThreadMulticharts on a worker thread that the caller joins;
 * the first line of each reply is decoded the same way and split on tabs, its first field reading
 * "success" on success. Results land in the registry under CommonRegKey: the strategy profile and
 * the broker parameters that a successful registration saves. Dialogs also run on joined worker
 * threads, and derived classes supply CheckLogin, BrokerHttpAuth and UpdateLoginInformation.
 */
using Cubic;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Management;
using Cubic.CSTC.Broker.YF;

namespace Fenvivia
{
    public abstract class BrokerLogin
    {
        /// <summary>
        /// Prefix of the POST form body; httpReq ends with the same text, so a GET simply appends
        /// the encoded request to the address.
        /// </summary>
        protected const string qyeryPreStr = "Username=agent1@";
        /// <summary>
        /// The regname placeholder is replaced with BrokerAuthName before encoding.
        /// </summary>
        protected const string queryReq2 = "ctype=S,regname=A000000000,userinfo=regname|regcode|sdate|edate|qty|status|daystats|monthstats1|monthstats2|premonthstats1|premonthstats2";
        protected const string queryReq3 = "ctype=TS,regname=A000000000";
        /// <summary>
        /// Filled by string.Format with the uid and BrokerAuthName.
        /// </summary>
        protected const string queryReqSchool = "ctype=SA,uid={0},regname={1}";
        protected const string sCodeKey = "YOUR_SCODE_KEY";

        protected string logPath;

        protected bool Result;

        /// <summary>
        /// Primary domain; checkDomain may switch it to the backup, and every request address is
        /// built from it.
        /// </summary>
        protected string DomainName = "www.licensing.example";
        protected BrokerConnectionParams connParams;
        protected string BrokerAuthName;

        //--依商品的名稱 修改登入畫面的 ProID
        protected string ProgID = "";

        protected string MCNanme = "";

        //--目標資料夾名稱   提供profile image 與 cloud 的parser功能
        protected string DefProPath = "";

        //--Registry Code name
        protected string CommonRegKey = "";

        //--登入帳號
        protected string Username = "";

        //--登入的密碼
        protected string Password = "";

        //--授權碼
        protected string LicenseCode = "";

        /// <summary>
        /// Static, so one caption is shared by all instances and used by the network-error box of
        /// HttpThreadMulticharts.
        /// </summary>
        static protected string caption = string.Empty;
        protected string _txtname = "";
        protected string _password = "";
        protected string _brokerName = "";
        protected string _serverAddress = "";
        protected string _otheParam1 = "";

        protected String MainServerAddress = "";
        protected String SimServerAddress = "";
        protected String TestServerAddress = "";
        protected static string BrokerNo="";
        protected string DFKey = string.Empty;
        protected string timejob = string.Empty;
        protected string strCapition = string.Empty;
        protected string OU = string.Empty;

        public bool checkUpdata = true;

        /// <summary>
        /// The domain is settled before anything else runs; the result of the check is not kept,
        /// only the DomainName it leaves behind.
        /// </summary>
        public BrokerLogin()
        {
            checkDomain();
        }
        protected string httpReq
        {
            get
            {
                return string.Format("https://{0}/DRMManager/http/DRMExecute.aspx?Username=agent1@", this.DomainName);
            }
        }

        protected string httpTest
        {
            get
            {
                return string.Format("https://{0}/DRMManager/http/MCExecute.aspx?akvr=YOUR_ACCESS_KEY", this.DomainName);
            }
        }

        protected string posthttpReq
        {
            get
            {
                return string.Format("https://{0}/DRMManager/http/DRMExecute.aspx", this.DomainName);
            }
        }
        public string ServerAddress
        {
            get
            {
                return this._serverAddress;
            }
        }
        public string BrokerName { get; set; }

        #region 帳號到期則轉向其他網站
        /// <summary>
        /// Returns true only when the test page answers OK. If port 80 cannot be reached, it moves
        /// to the backup domain at once. A wrong answer or a failed request on the primary moves to
        /// the backup and checks again, while on the backup it returns false, so the recursion is
        /// at most one level deep.
        /// </summary>
        public bool checkDomain()
        {
            try
            {
                TcpClient tc = new TcpClient(DomainName, 80);
                tc.Close();
            }
            catch
            {
                this.DomainName = "backup.licensing.example";
            }
            try
            {
                HttpWebRequest httpwebrequest = (HttpWebRequest)WebRequest.Create(httpTest);
                HttpWebResponse webresponse = (HttpWebResponse)httpwebrequest.GetResponse();
                Stream strea = webresponse.GetResponseStream();
                Encoding ecodin = Encoding.GetEncoding("utf-8");
                StreamReader sr = new StreamReader(strea, ecodin);
                string vawercoo = sr.ReadToEnd();

                // Case and surrounding whitespace are ignored, so " ok\r\n" passes.
                if (vawercoo.Trim().ToUpper() == "OK")
                {
                    return true;
                }
                if (this.DomainName == "www.licensing.example")
                {
                    this.DomainName = "backup.licensing.example";
                    return this.checkDomain();
                }
                
                else
                    return false;
            }
            catch
            {
                if (this.DomainName == "www.licensing.example")
                {
                    this.DomainName = "backup.licensing.example";
                    return this.checkDomain();
                }
                else
                return false;
            }
        }
        #endregion 帳號到期則轉向其他網站
        /// <summary>    
        /// 寫入日誌
        /// </summary>        
        public void WriteToLog(string message)
        {
            try
            {
                string path = this.logPath + "Login\\";
                DateTime now = DateTime.Now;
                // The file name is login followed by the year and the two-digit month and day,
                // giving one file per day under the Login folder of logPath.
                string fileName = string.Format("{0}login{1}{2:00}{3:00}.log", new object[] { path, now.Year, now.Month, now.Day });
                string logLine = string.Format("{0} {1} 訊息:{2}", now.ToShortDateString(), now.TimeOfDay, message);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                using (StreamWriter writer = new StreamWriter(fileName, true))
                {
                    writer.WriteLine(logLine);
                }
            }
            catch (Exception ex)
            {
                
                // A failure to write is shown to the user rather than thrown.
                MessageBox.Show(ex.ToString());
            }

        }

        public void PropertySetting()
        {
           //開啟行情設定
           
            MethodInvoker mi = () =>
            {
                #region 顯示行情設定視窗
                Type tp;
                object[] args = new object[1];
                try
                {
                    // The ProgID names a COM class; when it is not registered the result is null,
                    // which is logged.
                    tp = Type.GetTypeFromProgID(this.ProgID);

                    if (tp != null)
                    {                       
                        object dataFeed = Activator.CreateInstance(tp);
                        // ShowProperties is found by reflection and called with one null argument.
                        dataFeed.GetType().GetMethod("ShowProperties").Invoke(dataFeed, args);
                        
                    }
                    else
                        WriteToLog("開啟行情設定失敗");
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
                #endregion

            };
            //執行緒執行 MethodInvoker
            Thread execthread = new Thread(mi.Invoke);
            // The caller blocks until the code on the new thread returns.
            execthread.Start();
            execthread.Join();            

        }
        
        #region SCode & DCode
        //取得操盤手加密資訊
        public string Get_SCode(string encstr)
        {
            // Both use Base64 of the UTF-8 text XOR-ed with sCodeKey; see get_SCode and get_DCode.
            return get_SCode(sCodeKey, encstr);
        }
        //取得操作於解密資訊
        public string Get_DCode(string encstr)
        {

            return get_DCode(sCodeKey, encstr);
        }
        #endregion

        #region 自行設計的登入函式
        protected virtual bool CustomLoginID(int serverIndex, out string mcname, out string mcpw)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                //--執行註冊視窗
                MethodInvoker mi = () =>
                {
                    MCUserName MCUserNames = new MCUserName();
                    // The dialog runs on its own thread while the caller waits; it returns a
                    // '|'-separated text that is read below.
                    sb = MCUserNames.ShowRegDialog();
                };
                //執行緒執行 MethodInvoker
                Thread execthread = new Thread(mi.Invoke);
                execthread.Start();
                execthread.Join();


                // Fields: 0 and 1 are the returned name and password, 2 and 3 go to
                // UpdateLoginInformation, 4 and 5 become the broker user and password, and 6 is
                // "true" on success. Fewer than seven fields throw and end in the catch below.
                string[] name = sb.ToString().Split('|');

                // Only the exact lowercase text "true" counts as success.
                bool outbol = name[6] == "true" ? true : false;
                mcname = name[0];
                mcpw = name[1];

                if (outbol)
                {
                    // Only the first stored entry is removed, and the new one is appended: [A, B]
                    // becomes [B, new], saved as subkeys 0 and 1.
                    if (connParams.Count > 0)
                        connParams.Remove(connParams[0]);
                    // The new entry is enabled and takes its broker name, server address and extra
                    // parameter from this login, with empty login parameters and time jobs.
                    BrokerConnectionParam param = new BrokerConnectionParam(true, this._brokerName,
                        name[4], name[5], this._serverAddress, this._otheParam1, "", "");
                    connParams.Add(param);

                    // Saving rewrites the whole registry list from connParams.
                    connParams.Save(CommonRegKey);

                    //讀取正式與video Server
                    UpdateLoginInformation(name[2], name[3]);
                }

                return outbol;
            }
            catch (Exception ex)
            {
                mcname = "";
                mcpw = "";
                // Any failure gives empty outputs and false once the exception has been shown.
                MessageBox.Show(ex.ToString());
                return false;
            }

        }

        #region 顯示註冊視窗
        protected void CustomLoginID(string MCNames, out StringBuilder outsb)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // With no preset name the dialog starts empty; otherwise it opens with that name.
                MethodInvoker mi = () =>
                {
                    MCUserName MCUserNames = new MCUserName();
                    if (string.IsNullOrEmpty(MCNames))
                        sb = MCUserNames.ShowRegDialog();
                    else sb = MCUserNames.ShowRegDialog(MCNames);
                   
                };
                //執行緒執行 MethodInvoker
                Thread execthread = new Thread(mi.Invoke);
                execthread.Start();
                 execthread.Join();

                 // outsb is the builder the dialog returned, read after the thread has finished.
                 outsb = sb;
            }
            catch (Exception ex)
            {
                // Seven separators put "false" in field 6, so a caller that splits on '|' reads a
                // failed registration.
                sb.Append("||||||false|");
                outsb = sb;
                MessageBox.Show(ex.ToString());
            }

        }
        #endregion

        #region http authen
        protected bool httpAuth(string regname, out string outsb)
        {
            string prereq = queryReq2;
            // BrokerAuthName takes the place of the regname placeholder in the request.
            prereq = prereq.Replace("A000000000", this.BrokerAuthName);

            string req = this.get_SCode(sCodeKey, prereq);

            // The encoded text goes straight into the query, after the Username prefix that ends
            // httpReq.
            string webaddr = this.httpReq + req;
            
            HttpThreadMulticharts t = new HttpThreadMulticharts(webaddr, this.DomainName);
            Thread thread = new Thread(t.Run);
            thread.Start();
            thread.Join();

            // Only the first line of the reply is decoded; the rest is ignored.
            string[] authen = t.HttpResponse.Split('\r');
            string dc = this.get_DCode(sCodeKey, authen[0]);

            string[] auths = dc.Split('\t');
            // The decoded line must have at least two tab-separated fields; field 1 is returned
            // even when field 0 is not "success".
            outsb = auths[1];//正式與video server
            if (auths[0].Equals("success"))
                return true;
            else
                return false;
        }
        #endregion

        #region 獲取策略組合
        protected void RequestStrategyFromHttp()
        {

            try
            {
                string cmd = queryReq3;
                // Same scheme as httpAuth, with the request built from queryReq3.
                cmd = cmd.Replace("A000000000", this.BrokerAuthName);



                string req = this.get_SCode(sCodeKey, cmd);
                string webaddr = this.httpReq + req;

                HttpThreadMulticharts t = new HttpThreadMulticharts(webaddr, this.DomainName);
                Thread thread = new Thread(t.Run);
                thread.Start();
                thread.Join();

                string[] strestr = t.HttpResponse.Split('\r');
                string satres = this.get_DCode(sCodeKey, strestr[0]);

                string[] strestrs = satres.Split('\t');

                RegistryKey HKCU = Registry.CurrentUser;
                HKCU = HKCU.CreateSubKey(CommonRegKey);
                string strategyNumberName = "strategyProfile";
                string strategyNumber = "strategyNumber";
                // The encoded serial of the C: volume is written on every call, whatever the
                // reply.
                string streEncode = this.get_SCode(sCodeKey, getVolumeSerialNumber());
                HKCU.SetValue(strategyNumber, streEncode);

                // On success the profile is everything after the first tab of the decoded line;
                // otherwise it is cleared to empty.
                if (strestrs[0].CompareTo("success") == 0)
                {
                    string streRes = satres.Substring(satres.IndexOf("\t") + 1);
                    HKCU.SetValue(strategyNumberName, streRes);
                }
                else
                {
                    HKCU.SetValue(strategyNumberName, "");
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a reply that is not valid Base64, is only logged, and the
                // registry keeps whatever was written before it.
                WriteToLog(string.Format("查詢策略異常[{0}]", ex.Message));
            }

        }
        #endregion

        #region Send school account to server
        protected void SendSchoolAccountFromHttp(string uid)
        {
            string cmd = queryReqSchool;
            cmd = string.Format(cmd, uid, this.BrokerAuthName);

            string req = this.get_SCode(sCodeKey, cmd);

            // Sent as a POST body, so the form prefix is added here rather than taken from the
            // address.
            string reqparam = qyeryPreStr + req;

            HttpThreadMulticharts t = new HttpThreadMulticharts(this.posthttpReq, this.DomainName, reqparam, true);
            Thread thread = new Thread(t.Run);
            thread.Start();
            thread.Join();

            string[] strestr = t.HttpResponse.Split('\r');
            string satres = this.get_DCode(sCodeKey, strestr[0]);

            string[] strestrs = satres.Split('\t');
        }
        #endregion

        #region random ID
        /// <summary>
        /// 隨機ID驗證
        /// </summary>
        /// <returns></returns>
        protected bool checkID(string ID)
        {
            // Accepts only ten characters: an uppercase letter, then 1 or 2, then a check digit at
            // the end. The letter is mapped through the table to a two-digit number whose tens
            // digit has weight 1 and units digit weight 9; characters 1 to 8 get weights 8 down to
            // 1.
            bool isRan = false;
            //長度檢查
            if (ID.Length == 10)
            {
                //第1碼 大寫英文
                if (ID[0] >= 'A' && ID[0] <= 'Z')
                {
                    //第2碼檢查 1 or 2
                    if (ID[1] == '1' || ID[1] == '2')
                    {
                        int[] str2Num = { 10, 11, 12, 13, 14, 15, 16, 17, 34, 18, 19,
											20, 21, 22, 35, 23, 24, 25, 26, 27, 28, 29, 
											32, 30, 31, 33 };

                        int[] sumNo = new int[11];
                        // ID[0] - 65 is the letter's position from 'A', 0 to 25, matching the 26
                        // entries of the table.
                        sumNo[1] = str2Num[ID[0] - 65] % 10; //取個位數
                        int sum = sumNo[0] = str2Num[ID[0] - 65] / 10;
                        // Each pass stores digit i + 1 and adds the value stored before it times
                        // 10 - i, so sumNo[1] gets weight 9 and ID[1] to ID[8] get 8 down to 1;
                        // ID[9] is stored but not weighted.
                        for (int i = 1; i <= 9; i++)
                        {
                            sumNo[i + 1] = ID[i] - 48;
                            sum += sumNo[i] * (10 - i);
                        }
                        // Valid when the last digit brings the weighted sum to a multiple of ten:
                        // a sum of 123 needs a last digit of 7.
                        if ((sum % 10 + sumNo[10]) % 10 == 0)
                        {
                            isRan = true;
                        }
                    }
                }
            }
            return isRan;
        }
        #endregion

        #region getVolumeSerialNumber
        private string getVolumeSerialNumber()
        {
            string strClass = "Win32_LogicalDisk";
            string strDevice = "C:";
            
            //Create the managment object
            ManagementObject disk = new ManagementObject(strClass + @".DeviceID=""" + strDevice + @"""");

            // Reads the VolumeSerialNumber of the C: logical disk through WMI.
            string sVolume = disk.GetPropertyValue("VolumeSerialNumber").ToString().Trim();
            return sVolume;
        }
        #endregion

        #region set login information 未使用
        private void setLoginInfo(string loginID, string mcSN)
        {
        }
        #endregion
        #endregion

        #region http通訊
        /// <summary>
        /// Holds one request and its reply; a worker thread runs it, and the caller joins that
        /// thread before reading HttpResponse.
        /// </summary>
        protected class HttpThreadMulticharts
        {
            private string httpReq;
            public string HttpResponse;
            private string DomainName;
            private bool isPost;
            string reqparam = string.Empty;
            public HttpThreadMulticharts(string s, string domainName)
            {
                this.httpReq = s;
                this.HttpResponse = string.Empty;
                this.DomainName = domainName;
            }


            public HttpThreadMulticharts(string s, string domainName, string param, bool ispost)
            {
                this.httpReq = s;
                this.HttpResponse = string.Empty;
                this.DomainName = domainName;
                this.reqparam = param;
                this.isPost = ispost;
            }
            public HttpThreadMulticharts(string s)
            {
                this.httpReq = s;
                this.HttpResponse = string.Empty;
            }
            public void Run()
            {

                WebPermission permission = new WebPermission();

                permission.AddPermission(NetworkAccess.Accept, DomainName);
                permission.AddPermission(NetworkAccess.Connect, DomainName);

                // The demand for connect and accept on the domain comes before the try, so a
                // refused demand is not caught here.
                permission.Demand();

                try
                {
                    HttpWebRequest httpwebrequest = (HttpWebRequest)WebRequest.Create(httpReq);

                    // POST sends reqparam as a UTF-8 form body; otherwise the request is a plain
                    // GET of the address.
                    if (isPost)
                    {
                        httpwebrequest.Method = "post";
                        httpwebrequest.ContentType = "application/x-www-form-urlencoded";


                        string paramPost = this.reqparam;
                        byte[] paramBytes = System.Text.Encoding.UTF8.GetBytes(paramPost);
                        using (var postStream = httpwebrequest.GetRequestStream())
                        {
                            postStream.Write(paramBytes, 0, paramBytes.Length);
                        }
                    }

                    HttpWebResponse webresponse = (HttpWebResponse)httpwebrequest.GetResponse();
                    Stream strea = webresponse.GetResponseStream();
                    Encoding ecodin = Encoding.GetEncoding("utf-8");
                    StreamReader sr = new StreamReader(strea, ecodin);
                    HttpResponse = sr.ReadToEnd();

                    sr.Close();

                }
                catch
                {
                    // A network failure is shown in a box on the default desktop and leaves
                    // HttpResponse empty.
                    MessageBox.Show("網路連線錯誤!", caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                    return;
                }
            }


        }
        #endregion

        #region http登入windows
        internal abstract bool BrokerHttpAuth(int core, string name, string pwd);
        #endregion

        #region 鍵值檢查

        private interface HttpThreadBroker
        {
            void Run();

        }
        #region 完全解密
        /// <summary>
        /// XOR with the same key is its own inverse, so decrypting is encrypting again.
        /// </summary>
        public static byte[] XorDecrypt(byte[] key, byte[] content)
        {
            return XorEncrypt(key, content);
        }

        #region AES加密
        //此處用Rijndael演算法,此演算法為blcok加密,內涵加密模式選擇,Key同時作為模式參數
        internal static byte[] encrypt(byte[] _secretContent, string _pwd)
        {
            //要被加密的訊息
            byte[] _content = _secretContent;
            byte[] bPassword = System.Text.ASCIIEncoding.UTF8.GetBytes(_pwd);
            //產生MD5摘要       
            MD5 md5 = new MD5CryptoServiceProvider();
            // The 16-byte MD5 of the UTF-8 password serves as both AES key and IV; with the
            // RijndaelManaged defaults this is 128-bit CBC with PKCS7 padding, so the output is
            // padded to a multiple of 16 bytes.
            byte[] bKey = md5.ComputeHash(bPassword);
            RijndaelManaged aes = new RijndaelManaged();
            ICryptoTransform encryptor = aes.CreateEncryptor(bKey, bKey);
            byte[] baEncryptMessage = encryptor.TransformFinalBlock(_content, 0, _content.Length);
            return baEncryptMessage;
        }

        #endregion

        #region 加密
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="key">密鑰</param>
        /// <param name="content">要加密的內容</param>
        /// <returns></returns>
        internal static byte[] XorEncrypt(byte[] key, byte[] content)
        {
            List<byte> retContent = new List<byte>();

            // A null key or null content gives the content back unchanged.
            if (key != null && content != null)
            {
                for (int index = 0; index < content.Length; index++)
                {
                    // The key repeats over the content: with a 3-byte key, content byte 3 uses key
                    // byte 0 again. 0x41 ^ 0x0F gives 0x4E, and 0x4E ^ 0x0F gives 0x41 back.
                    int keyIndex = index % key.Length;
                    byte rByte = (byte)(content[index] ^ key[keyIndex]);
                    retContent.Add(rByte);
                }
                return retContent.ToArray();
            }
            return content;
        }
        internal string get_SCode(string key, string value)
        {
            string strSCode = "";

            byte[] bytesKey = System.Text.Encoding.UTF8.GetBytes(key);
            byte[] bytesValue = System.Text.Encoding.UTF8.GetBytes(value);
            byte[] encryptedBytes = XorEncrypt(bytesKey, bytesValue);

            // Base64 keeps the XOR bytes printable for a query string or a form body.
            strSCode = Convert.ToBase64String(encryptedBytes);

            return strSCode;
        }

        internal string get_DCode(string key, string value)
        {
            string strDCode = "";

            byte[] bytesKey = System.Text.Encoding.UTF8.GetBytes(key);

            // Spaces and %20 are turned back into '+', the Base64 character that URL handling
            // turns into a space.
            byte[] bytesValue = System.Convert.FromBase64String(value.Replace(" ", "+").Replace("%20", "+"));
            byte[] decryptedBytes = XorDecrypt(bytesKey, bytesValue);

            strDCode = System.Text.Encoding.UTF8.GetString(decryptedBytes);

            return strDCode;
        }


        #endregion
        #endregion
        #endregion

        #region 憑證檢查
        protected bool checkCertStatus(string[] subjectNames, out string message)
        {
            // Open the "personal" certificate store for the current user.
            // The store is a collection of all certificates.
            X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            // Opened read-only, because certificates are only searched.
            store.Open(OpenFlags.ReadOnly);
            try
            {
                X509Certificate2Collection certificate = store.Certificates;
                X509FindType xFind = X509FindType.FindBySubjectName;
                const bool VALINVALID = false;

                // Each subject name narrows the result of the one before, so every name must
                // match; inside one name, '|' separates alternatives that are tried in order until
                // one matches. With no names, every certificate in the store is kept.
                foreach (string subjectName in subjectNames)
                {
                    // Once nothing is left, the remaining names are skipped.
                    if (certificate.Count <= 0) break;
                    string cmpSubject = subjectName.Trim();
                    // validOnly false finds expired certificates too; the validity window is
                    // tested after filtering.
                    X509Certificate2Collection tmpCerts = certificate.Find(xFind, cmpSubject, VALINVALID);
                    if (tmpCerts.Count <= 0)
                    {
                        string[] subjects = cmpSubject.Split('|');

                        if (subjects.Length > 1)
                        {
                            foreach (string subject in subjects)
                            {
                                tmpCerts = certificate.Find(xFind, subject.Trim(), VALINVALID);
                                if (tmpCerts.Count > 0) break;

                            }
                        }
                    }
                    // A name with no matching alternative leaves an empty set, which ends the
                    // search.
                    certificate = tmpCerts;
                }

                if (certificate.Count > 0)
                {
                    X509Certificate2 aesCert = null;
                    DateTime now = DateTime.Now;
                    int index = certificate.Count;
                    // Scans from the end for a certificate whose validity window contains the
                    // present moment.
                    while (index > 0)
                    {
                        X509Certificate2 cert = certificate[--index];
                        if (cert.NotBefore <= now && now <= cert.NotAfter)
                        {
                            aesCert = cert;
                            break;
                        }
                    }


                    if (aesCert != null)
                    {
                        // Carries on through the earlier ones, keeping the valid certificate with
                        // the latest NotBefore.
                        while (index > 0)
                        {
                            X509Certificate2 cert = certificate[--index];
                            if (cert.NotBefore <= now && now <= cert.NotAfter)
                            {
                                if (aesCert.NotBefore < cert.NotBefore)
                                    aesCert = cert;
                            }
                        }
                        message = string.Empty;
                        return true;
                    }
                    else
                    {
                        // Matches were found, but none is valid at this moment.
                        message = "憑證已過期";
                    }
                }
                else
                {
                    message = "找不到有效憑證";
                }

            }
            catch (Exception ex)
            {
                message = string.Format("載入憑證異常:{0}", ex.Message);
            }
            finally
            {
                // The store is closed on every path, exceptions included.
                if (store != null)
                    store.Close();
            }

            return false;
        }
        #endregion

        #region 訊息顯示
        protected void ShowMessage(string message)
        {
            // Shown on the default desktop, with strCapition as the caption.
            MessageBox.Show(message, this.strCapition, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
        }

        #endregion
        public abstract bool CheckLogin(int severIndex, string txtName, string txtPW, out string mcname, out string mcpw);

        internal abstract void UpdateLoginInformation();
        /// <summary>
        /// Called by CustomLoginID with fields 2 and 3 of the dialog result, after the broker
        /// parameters are saved.
        /// </summary>
        protected abstract void UpdateLoginInformation(string name, string password);
    }
}

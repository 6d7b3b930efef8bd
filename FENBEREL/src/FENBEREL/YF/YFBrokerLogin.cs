/*
 * Logs a user in to a futures broker's MultiCharts data feed, first checking the account against
 * the broker's web service over HTTPS, then checking the certificate and component version, and
 * finally saving the resulting connection parameters and encrypted credentials to the registry.
 * CheckLogin drives the flow: SetServer picks the server, BrokerHttpAuth runs the blocking web
 * request through the nested HttpThreadBroker and fills BrokerAuthName, LicenseCode and
 * componentInfos, and updataCheck then reads componentInfos. The static HttpAuthSever setting is
 * read from the registry in the constructor. It decides both which web method is called and
 * whether the full login name or only its part before '-' is sent.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using Cubic.CSTC;
using FENBEREL.YF.Properties;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Security.Cryptography;
using Fenvivia;
using System.Xml;
using System.Net.NetworkInformation;
using System.Management;

namespace FENBEREL.YF
{
    internal class YFBrokerLogin : Fenvivia.BrokerLogin, IDisposable
    {



         /// <summary>
         /// Shared by every instance and by HttpThreadBroker. 1 selects the GETMCREGINFO2 request
         /// with the full login name, and any other value selects GETMCREGINFO with the name before
         /// '-'. The constructor overwrites it from the registry value HttpAuthSetting, or saves
         /// this default there if the value is absent.
         /// </summary>
         static int HttpAuthSever = 1;
        public YFBrokerLogin()
        {
            strCapition = "元大Multicharts";
            CommonRegKey = @"Software\TS Support\Obbera MultiCharts\TraderServer\Obbera";
         
           
            
            BrokerNo = "F006";
            //後台參數
            connParams = Fenvivia.BrokerConnectionParams.Load(CommonRegKey);
            //送物件的ID
            ProgID = "DataFeed.kwObberaV2.3";
            //送物件的Key
            solratixKey = "<SOLRATIX_KEY>";
            MainServerAddress = "mc.futures-broker.example:443";
            SimServerAddress = "xsim.trading-sim.example:6667";
            //送的OU值
            OU = "OBBERA";
            // The log folder is RootDirectory with "Log\" appended directly, so the registry value
            // must already end with a backslash. If any key in the chain is missing, OpenSubKey
            // returns null and the resulting exception drops through to the fixed fallback path.
            try
            {

                //此路徑是根目錄下的\Log
                string rpath = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE").
                                                   OpenSubKey("TS Support").
                                                   OpenSubKey("Obbera MultiCharts").GetValue("RootDirectory").ToString();
                logPath = rpath + @"Log\";
                Fenvivia.CommonSettings cs = Fenvivia.CommonSettings.Load(CommonRegKey, logPath);
                cs.LogPath = logPath;
                cs.Save(CommonRegKey);
            }
            catch (Exception exc)
            {
                logPath = @"C:\Obbera\Obbera MultiCharts\Log\";
                WriteToLog("取得log路徑Exception:" + exc.Message);
            }
            try
            {
                RegistryKey hk = Registry.CurrentUser;
                hk = hk.CreateSubKey(CommonRegKey);
                Object oHttpAuthSetting;
                oHttpAuthSetting = hk.GetValue("HttpAuthSetting");
                if (oHttpAuthSetting != null)
                {
                    // The unboxing cast only works for a DWORD value. A string or binary value
                    // throws, is caught below and logged, and the default of 1 is kept.
                    HttpAuthSever = (int)oHttpAuthSetting;
                }
                else
                {
                    hk.SetValue("HttpAuthSetting", HttpAuthSever);
                }


                hk.Close();
            }
            catch (Exception e)
            {
                WriteToLog("讀取HttpAuthSetting失敗:" + e.Message);
            }
        }

        public void Dispose()
        {
            //掃除工作所使用的記憶體。
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true this forces a full garbage collection. There are no owned resources
        /// to release here.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                GC.Collect();
            }
        }



        /// <summary>
        /// The field initializer runs before the constructor body, so the constructor's assignment
        /// replaces this value. CheckLogin passes it as the key to get_SCode when it encodes the
        /// password for the live-server credential.
        /// </summary>
        string solratixKey = "";

        /// <summary>
        /// Index 0 is the live server and 1 the simulated one, which also sets the extra connection
        /// parameter. Any other index leaves the server, broker name and parameter as they were.
        /// </summary>
        private void SetServer(int serverIndex)
        {
            switch (serverIndex)
            {
                case 0://正式環境
                    _serverAddress = MainServerAddress;
                    _brokerName = "元大期貨";
                    return;
                case 1://模擬交易環境
                    _serverAddress = SimServerAddress;
                    _brokerName = "模擬交易";
                    _otheParam1 = "XSimByMkt";
                    return;
            }

        }
        /// <summary>
        /// Filled by BrokerHttpAuth with the "|"-joined MC/BK/DF segments of a successful reply,
        /// and parsed by updataCheck.
        /// </summary>
        string componentInfos = "";

        /// <summary>
        /// The request runs on a separate thread but is joined at once, so the caller blocks until
        /// the reply or error arrives. code is passed on but the broker ignores it.
        /// </summary>
        internal override Boolean BrokerHttpAuth(int code, string name, string password)
        {
            Boolean result = false;
            HttpThreadBroker broker = new HttpThreadBroker(code, name, password);
            Thread thread = new Thread(new ThreadStart(broker.Run));
            thread.Start();
            thread.Join();
            if (!string.IsNullOrEmpty(broker.HttpResponse))
            {
                // Only the text before the first carriage return is decoded. The decoded reply is
                // '|'-separated, starting with a status word, then "name@license", then further
                // segments.
                string[] s = broker.HttpResponse.Split('\r');
                string httpresult = get_DCode(name, s[0]);
                string[] data = httpresult.Split('|');
                if (data[0].CompareTo("SUCCESS") == 0)
                {
                    string[] keyDatas = data[1].Split('@');
                    BrokerAuthName = keyDatas[0];
                    LicenseCode = keyDatas[1];
                    int count = 0;
                    foreach (string content in data)
                    {
                        // The separator is added after the first two matches only. Segments
                        // "MC,1", "BK,2" and "DF,3" give "MC,1|BK,2|DF,3".
                        if (content.Contains("MC,") || content.Contains("BK,") || content.Contains("DF,"))
                        {
                            count++;
                            componentInfos += content;
                            if (count < 3)
                            {
                                componentInfos += "|";
                            }
                        }
                    }
                    count = 0;
                    result = true;
                }
                else
                {
                    BrokerAuthName = String.Empty;
                    string sMsg = strCapition + "登入驗證失敗:\n" + data[1];    
                    MessageBox.Show(sMsg, strCapition, MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    WriteToLog(sMsg);
                    result = false;
                }

            }
            else
            {
                // HttpResponse is null or empty when Run caught an exception. In that case Run has
                // already shown its own network-error dialog, so the user sees this second dialog
                // as well.
                BrokerAuthName = String.Empty;
                string sMsg = strCapition + "登入失敗:\n" + broker.ErrorMessage;
                 DialogResult dr = MessageBox.Show(sMsg, strCapition, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            
                
                WriteToLog(sMsg);
          
            }
            return result;
        }

        /// <summary>
        /// Returns true when no component dialog is required or the version check passed. It
        /// launches YFComponent.exe with the space-stripped call arguments only if no process of
        /// that name is running. On an exception it returns false but leaves checkUpdata unchanged.
        /// </summary>
        private Boolean updataCheck()
        {
            Boolean result = false;
            ComponentInfos cominfos = new ComponentInfos();
            cominfos.setComponetInfo(componentInfos);
            if (cominfos.IsShowDialog)
            {
                try
                {
                    Process[] proc = Process.GetProcessesByName("YFComponent");
                    if (proc.Length <= 0)
                    {
                        string strExePath = Application.StartupPath;
                        System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
                        info.FileName = "YFComponent.exe";
                        info.Arguments = cominfos.CallArgs.Replace(" ", "");
                        Process YFComponentProcess = new Process();
                        YFComponentProcess.StartInfo = info;
                        YFComponentProcess.Start();
                    }

                    if (!cominfos.VerCheckIsPass)
                    {
                        result = false;
                        checkUpdata = false;
                        return false;
                    }
                    else
                    {
                        result = true;
                        checkUpdata = true;
                    }
                }
                catch (Exception exc)
                {
                    DialogResult dr = MessageBox.Show(exc.Message, strCapition, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                    WriteToLog("版本檢查Exception:" + exc.Message);
                    result = false;
                }
            }
            else
            {
                result = true;
                checkUpdata = true;
            }
            return result;
        }

        internal override void UpdateLoginInformation()
        {
            UpdateLoginInformation(Username, Password);
        }

        /// <summary>
        /// 檢查登入資訊
        /// </summary>
        public override bool CheckLogin(int serverIndex, string txtName, string txtPW, out string mcname, out string mcpw)
        {

            bool result = false;
            // The login name is uppercased and trimmed here, but the school-account test below
            // uses the raw txtName, so a lowercase or space-led "ytf" prefix is not treated as a
            // school account.
            _txtname = txtName.ToUpper().Trim();
            _password = txtPW;
            //儲存伺服器選擇
            Settings.Default.SeverSelect = serverIndex;

            SetServer(serverIndex);

            // The name may carry a suffix after '-'. For "a123-2", strName is "A123" and f_Name[1]
            // is "2".
            string[] f_Name = _txtname.Split('-');  //多組登入的情況
            string strName = f_Name[0];

            Boolean isSchoolAccount = txtName.StartsWith("YTF", StringComparison.Ordinal) ? true : false;
            string[] loginInfo = new string[] { strName, OU };
            string message = string.Empty;
            //上課登入不檢查憑證                                                     
            //取得登入資訊LoginInfo                      
            //Broker需設定連線參數
            if (connParams.Count > 0)
            {
                // Before the list is emptied, the scheduled-job text of the first saved entry is
                // kept in timejob so it can be carried into the new entry.
                if (!string.IsNullOrEmpty(connParams[0].TimeJobsDesp))
                    timejob = connParams[0].TimeJobsDesp;

                connParams.RemoveRange(0, connParams.Count);
            }
            if (HttpAuthSever == 1)
            {
                result = BrokerHttpAuth(serverIndex, _txtname, txtPW);
            }
            else
            {
                result = BrokerHttpAuth(serverIndex, strName, txtPW);
            }

            if (result)
            {
                if (!isSchoolAccount)
                {
                    // On certificate failure the out values and stored credentials are blanked
                    // before returning, so no earlier login stays in the registry.
                    if (!checkCertStatus(loginInfo, out message))
                    {
                        //憑證檢查
                        mcname = "";
                        mcpw = "";
                        Username = "";
                        Password = "";
                        Result = false;
                        UpdateLoginInformation();                                            //存到登入系統
                        WriteToLog(_txtname + message);
                        ShowMessage(message);
                        return Result;
                    }
                }

                if (updataCheck())
                {
                    Result = true;
                    Username = BrokerAuthName;
                    Password = LicenseCode; //明碼
                    mcname = BrokerAuthName;
                    mcpw = LicenseCode;
                    string s_p = get_SCode(solratixKey, _password);

                    if (connParams.Count > 0)
                    {
                        connParams.Remove(connParams[0]);
                    }

                    // The live server gets the base account name and the encoded password. The
                    // simulated server gets "MY." plus the authorised name and the license code.
                    BrokerConnectionParam credential = new BrokerConnectionParam(
                            Tools.Object2<bool>(true)
                            ,Tools.Object2String(_brokerName)
                            , Tools.Object2String(serverIndex == 0 ? strName : "MY." + Username)
                            , Tools.Object2String(serverIndex == 0 ? s_p : Password)
                            , Tools.Object2String(_serverAddress)
                            , Tools.Object2String(_otheParam1)    //參數一 symbopl
                            , Tools.Object2String("")    //登入參數
                            , Tools.Object2String(timejob));  //排程任務

                    connParams.Add(credential);
                    // The new entry replaces the list cleared earlier, so the registry holds just
                    // this one connection after a successful login.
                    connParams.Save(CommonRegKey);

                    // With a '-' suffix, mode 1 stores the name returned by the web service, which
                    // was authorised with the full name. Other modes rebuild "name-suffix" from
                    // the returned name.
                    if (f_Name.Length >= 2)
                    {
                        if (HttpAuthSever == 1)
                        {
                            UpdateLoginInformation(BrokerAuthName, Password);                 //存到登入系統的字串第一個是HttpAuth返回的帳號
                        }
                        else
                        {
                            UpdateLoginInformation(Username + "-" + f_Name[1], Password);
                        }
                    }
                    else
                    {
                        UpdateLoginInformation();
                    }

                    RequestStrategyFromHttp();
                    if (isSchoolAccount)
                        SendSchoolAccountFromHttp(txtName);
                    WriteToLog(_txtname + "登入成功(" + mcname + ")");
                }
                else
                {
                    WriteToLog("程式元件版本過期，請更新");
                    mcname = "";
                    mcpw = "";
                    Username = "";
                    Password = "";
                    Result = false;
                    UpdateLoginInformation();
                }
            }
            else
            {
                mcname = "";
                mcpw = "";
                Username = "";
                Password = "";
                Result = false;
                UpdateLoginInformation();
                WriteToLog(_txtname + "登入失敗");
            }

            return Result;
        }

        /// <summary>
        /// Name and password are turned into bytes with the system default code page and then
        /// encrypted with the fixed key string. They are written as binary Account and Password
        /// values under HKCU\SOFTWARE\TS Support\Obbera MultiCharts\DataFeeds\FENVIVIA. Any failure
        /// is shown in full in a dialog and is not rethrown.
        /// </summary>
        protected override void UpdateLoginInformation(string name, string password)
        {
            try
            {
                string keyStr = "<REGISTRY_KEY>";
                Byte[] a = Encoding.Default.GetBytes(name);
                byte[] b = Encoding.Default.GetBytes(password);
                string root = @"TS Support\Obbera MultiCharts\DataFeeds\FENVIVIA\";
                RegistryKey hk_softwareKey = Registry.CurrentUser;
                RegistryKey hk_softwareKey1 = hk_softwareKey.OpenSubKey("SOFTWARE", true);

                RegistryKey hk_LogInKey = hk_softwareKey1.CreateSubKey(root, RegistryKeyPermissionCheck.ReadWriteSubTree);
                hk_LogInKey.SetValue("Account", encrypt(a, keyStr), RegistryValueKind.Binary);
                hk_LogInKey.SetValue("Password", encrypt(b, keyStr), RegistryValueKind.Binary);
            }
            catch (Exception exc)
            {
                DialogResult dr = MessageBox.Show(exc.ToString(), strCapition, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

            }
        }


        /// <summary>
        /// Holds one authentication request. The constructor builds both request URLs, and Run,
        /// called on a worker thread, fills HttpResponse or, on failure, ErrorMessage with
        /// HttpResponse set to null.
        /// </summary>
        public class HttpThreadBroker
        {


            static RemoteCertificateValidationCallback v;
            /// <summary>
            /// code is accepted for the caller's signature but ignored. Construction is delegated
            /// entirely to the name/password constructor.
            /// </summary>
            public HttpThreadBroker(int code, string name, string password) : this(name, password)
            {
            }
            string ver = "ver=MC9x86";
            /// <summary>
            /// A template whose placeholder idno and key arguments are replaced by the encoded
            /// values in the constructor.
            /// </summary>
            string httpReq = "https://www.futures-broker.example/YTMCCHECK/YTMCCHECK.asmx/GETMCREGINFO?idno=aaa&key=12345";
            string httpReq2 = "";
            public string HttpResponse = ""; //回傳訊息
            public string ErrorMessage = ""; //回傳訊息

            public HttpThreadBroker(string name, string password)
            {
                string s_idno_key = "<IDNO_KEY>";
                // idno is the name encoded with the fixed key. The password is encoded with that
                // key followed by the name, so the same password gives a different key for each
                // user.
                string idno = "idno=" + get_SCode(s_idno_key, name);
                string key = "key=" + get_SCode(s_idno_key + name, password);
                this.httpReq = this.httpReq.Replace("idno=aaa", idno);
                this.httpReq = this.httpReq.Replace("key=12345", key);
                // The second URL calls GETMCREGINFO2 with the same arguments plus the client
                // version parameter. Run chooses between the two URLs by HttpAuthSever.
                httpReq2 = httpReq.Replace("GETMCREGINFO", "GETMCREGINFO2");
                httpReq2 = httpReq2 + "&" + ver;
                this.HttpResponse = String.Empty;

                    }



            /// <summary>
            /// Bytes of key and value in UTF-8 are passed to XorEncrypt, and the result is returned
            /// as Base64 text.
            /// </summary>
            private string get_SCode(string key, string value)
            {
                string transcode = "";
                Byte[] kb = Encoding.UTF8.GetBytes(key);
                Byte[] vb = Encoding.UTF8.GetBytes(value);
                byte[] xor = XorEncrypt(kb, vb);
                transcode = Convert.ToBase64String(xor);
                return transcode;
            }


            public void Run()
            {
                // The callback is set process-wide on ServicePointManager, so it applies to every
                // later HTTPS request in the process. It accepts a server certificate only when
                // there are no SSL policy errors.
                ServicePointManager.ServerCertificateValidationCallback =
                        new System.Net.Security.RemoteCertificateValidationCallback(
                             delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
                             {
                                 return sslPolicyErrors == SslPolicyErrors.None;
                             });

                WebPermission permission = new WebPermission();

                permission.AddPermission(System.Net.NetworkAccess.Accept, "https://www.futures-broker.example/");
                permission.AddPermission(System.Net.NetworkAccess.Connect, "https://www.futures-broker.example/");

                permission.Demand();

                try
                {
                    // This is also a process-wide setting, and it limits later connections to TLS
                    // 1.1 and 1.2.
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
                    HttpWebRequest request;
                    if (HttpAuthSever == 1)
                    {
                        request = (HttpWebRequest)WebRequest.Create(httpReq2);
                    }
                    else
                    {
                        request = (HttpWebRequest)WebRequest.Create(httpReq);
                    }
                    System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                    using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                    {


                        // If the response has no Content-Encoding header, the body is decoded as
                        // UTF-8. Otherwise the header value is used as the encoding name.
                        string webresponse_encoding = webResponse.ContentEncoding;
                        if (webresponse_encoding == null || webresponse_encoding.Length < 1)
                        {
                            webresponse_encoding = "utf-8";
                        }
                        StreamReader strd = new System.IO.StreamReader(webResponse.GetResponseStream(), Encoding.GetEncoding(webresponse_encoding));
                        string response = strd.ReadToEnd();
                        xmldoc.LoadXml(response);
                        // The service wraps its result in an XML string element, and only the text
                        // of the first one is kept. If there is no such element, Item(0) returns
                        // null and the exception is handled in the catch below.
                        HttpResponse = xmldoc.GetElementsByTagName("string").Item(0).InnerText;
                        strd.Close();
                    }

                }
                catch (Exception exc)
                {
                    DialogResult dr = MessageBox.Show("連線元大Multicharts網路錯誤!\n" + exc.Message.ToString(),"元大Multicharts Error Message", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    this.ErrorMessage = "連線元大Multicharts網路錯誤Exception:" + exc.Message.ToString();
                    // Setting null rather than empty still makes BrokerHttpAuth's IsNullOrEmpty
                    // test fail, so the caller reports ErrorMessage.
                    this.HttpResponse = null;
                }
            }

        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Evritra.CertificateValidation
{
    public sealed class FileValidator
    {
        internal enum AllocMethod
        {
            HGlobal,
            CoTaskMem
        };
        enum UnionChoice
        {
            File = 1,
            Catalog,
            Blob,
            Signer,
            Cert
        };
        enum UiChoice
        {
            All = 1,
            NoUI,
            NoBad,
            NoGood
        };
        enum RevocationCheckFlags
        {
            None = 0,
            WholeChain
        };
        enum StateAction
        {
            Ignore = 0,
            Verify,
            Close,
            AutoCache,
            AutoCacheFlush
        };
        enum TrustProviderFlags
        {
            /// <summary>
            /// Use the IE4.0 flag. This is not normally set by user mode applications.
            /// </summary>
            UseIE4Trust = 0x00000001,
            NoIE4Chain = 0x00000002,
            NoPolicyUsage = 0x00000004,
            /// <summary>
            /// Do not check the certificate revocation list
            /// </summary>
            RevocationCheckNone = 0x00000010,
            /// <summary>
            /// Check the certificate revocation for the end certificate.
            /// </summary>
            RevocationCheckEndCert = 0x00000020,
            /// <summary>
            /// Check the certificate revocation for the entire certificate chain.
            /// </summary>
            RevocationCheckChain = 0x00000040,
            /// <summary>
            /// Check the certificate revocation for the entire certificate chain, but
            /// ignore the root certificate.
            /// </summary>
            RecovationCheckChainExcludeRoot = 0x00000080,
            Safer = 0x00000100,
            /// <summary>
            /// Verify the file using only the hash; ignore any signature.
            /// </summary>
            HashOnly = 0x00000200,
            /// <summary>
            /// Check for OS version compatibility via the SIP.
            /// </summary>
            UseDefaultOSVerCheck = 0x00000400,
            LifetimeSigning = 0x00000800
        };

        #region P/Invoke

        enum UIContext
        {
            Execute = 0,
            Install
        };

        /// <summary>
        /// WINTRUST_FILE_INFO structure
        /// </summary>
        /// <remarks>
        /// http://www.microsoft.com/technet/prodtechnol/winxppro/reskit/c19621252.mspx?mfr=true
        /// http://www.codeproject.com/KB/security/AuthenticodeVerifier.aspx?msg=1994396#xx1994396xx
        /// </remarks>
        internal struct WINTRUST_FILE_INFO : IDisposable
        {
            uint cbStruct;
            [MarshalAs(UnmanagedType.LPTStr)]
            string pcwszFilePath;
            /// <summary>
            /// Optional.
            /// </summary>
            IntPtr hFile;
            /// <summary>
            /// Optional.
            /// </summary>
            IntPtr pgKnownSubject;

            public WINTRUST_FILE_INFO(String fileName, Guid subject)
            {
                cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));

                pcwszFilePath = fileName;

                if (subject != Guid.Empty)
                {
                    pgKnownSubject = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid)));
                    Marshal.StructureToPtr(subject, pgKnownSubject, true);
                }
                else
                {
                    pgKnownSubject = IntPtr.Zero;
                }

                hFile = IntPtr.Zero;
            }

            #region IDisposable Members

            public void Dispose() { Dispose(true); }

            void Dispose(bool disposing)
            {
                if (pgKnownSubject != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(this.pgKnownSubject, typeof(Guid));
                    Marshal.FreeHGlobal(this.pgKnownSubject);
                }
            }

            #endregion
        }

        /// <summary>
        /// The WINTRUST_DATA structure is passed to the WinVerifyTrust 
        /// function. This structure is used to pass data within the 
        /// WINTRUST_DATA structure.
        /// 
        /// http://www.geoffchappell.com/viewer.htm?doc=studies/windows/km/crypto/structs/wintrust_data.htm
        /// </summary>
        internal struct WINTRUST_DATA : IDisposable
        {
            uint cbStruct;
            IntPtr pPolicyCallbackData;
            IntPtr pSIPCallbackData;
            UiChoice dwUIChoice;
            RevocationCheckFlags fdwRevocationChecks;
            UnionChoice dwUnionChoice;
            IntPtr pInfoStruct;
            StateAction dwStateAction;
            IntPtr hWVTStateData;
            IntPtr pwszURLReference;
            TrustProviderFlags dwProvFlags;
            UIContext dwUIContext;

            public WINTRUST_DATA(WINTRUST_FILE_INFO fileInfo)
            {
                this.cbStruct = (uint)Marshal.SizeOf(typeof(WINTRUST_DATA));

                this.pInfoStruct = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
                Marshal.StructureToPtr(fileInfo, this.pInfoStruct, false);
                this.dwUnionChoice = UnionChoice.File;

                //	
                //	Initialize.
                //	
                this.pPolicyCallbackData = IntPtr.Zero;
                this.pSIPCallbackData = IntPtr.Zero;
                this.dwUIChoice = UiChoice.NoUI;
                this.fdwRevocationChecks = RevocationCheckFlags.WholeChain;
                this.dwStateAction = StateAction.Ignore;
                this.hWVTStateData = IntPtr.Zero;
                this.pwszURLReference = IntPtr.Zero;
                this.dwProvFlags = TrustProviderFlags.RecovationCheckChainExcludeRoot;
                this.dwUIContext = UIContext.Execute;
            }

            #region IDisposable Members

            public void Dispose() { Dispose(true); }

            void Dispose(bool disposing)
            {

                if (dwUnionChoice == UnionChoice.File)
                {
                    WINTRUST_FILE_INFO info = (WINTRUST_FILE_INFO)Marshal.PtrToStructure(this.pInfoStruct, typeof(WINTRUST_FILE_INFO));
                    info.Dispose();
                    Marshal.DestroyStructure(this.pInfoStruct, typeof(WINTRUST_FILE_INFO));
                }

                Marshal.FreeHGlobal(this.pInfoStruct);
            }

            #endregion
        }

        #region Static P/Invoke

        /// <summary>
        /// Verify if the software publisher certificate(SPC) passes 
        /// the authenticode test by infrastructure. More specifically,
        /// Verifies that a specified file and all its signatures are 
        /// trusted on the computer. WinVerifyTrust is the main function
        /// in the API. It can always be used for authenticode validation. 
        /// </summary>
        /// <param name="hWnd"></param>
        /// <param name="pgActionID"></param>
        /// <param name="pWinTrustData"></param>
        /// <returns></returns>
        [DllImport("Wintrust.dll", PreserveSig = true, SetLastError = false)]
        static extern uint WinVerifyTrust(IntPtr hWnd, IntPtr pgActionID, IntPtr pWinTrustData);

        internal sealed class UnmanagedPointer : IDisposable
        {
            IntPtr m_ptr;
            AllocMethod m_meth;
            internal UnmanagedPointer(IntPtr ptr, AllocMethod method)
            {
                m_meth = method;
                m_ptr = ptr;
            }
            ~UnmanagedPointer()
            {
                Dispose(false);
            }

            void Dispose(bool disposing)
            {
                if (m_ptr != IntPtr.Zero)
                {
                    if (m_meth == AllocMethod.HGlobal)
                    {
                        Marshal.FreeHGlobal(m_ptr);
                    }
                    else if (m_meth == AllocMethod.CoTaskMem)
                    {
                        Marshal.FreeCoTaskMem(m_ptr);
                    }
                    m_ptr = IntPtr.Zero;
                }
                if (disposing)
                {
                    GC.SuppressFinalize(this);
                }
            }
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            public static implicit operator IntPtr(UnmanagedPointer ptr) { return ptr.m_ptr; }
        }

        #endregion

        #endregion // P/Invoke

        #region Trust Verification

        public enum TrustStatus
        {
            FileTrusted = 0,                    // FileTrusted
            NotEvritraCertificate = 1,	        //Filetrusted but not reted by Evritra
            FileNotFound,                       // file cannot be opened
            InValidFilenamePassed,              // FileName passed is not proper 
            CertificateContentsInvalid,
            FileNotSigned,
            WinVerifyTrustFailed,
            UntrustedFile                       //main catch
        }

        /// <summary>
        /// The main entry method. Invokes WinVerifyTrust.
        /// </summary>
        /// Windows Vista onwards, the order of checking the signatures
        /// are as follows quoting from msdn - 
        /// System files, such as all files associated with Windows and files that ship with Windows
        /// in the \Windows directory and subfolders, are checked for trust in the \Windows\System32\CatRoot
        /// and CatRoot2 directories. . The presence of the required file hash in one of the CatRoot folders
        /// determines the validity instead of checking the embedded Authenticode signature. 
        /// This behavior is conceptually the same as under Windows XP or Windows Server 2003; 
        /// however, the specific directories for XP and Server 2003 are \Windows\System32\CatRoot 
        /// and \Winnt\System32\CatRoot (respectively).
        /// Authenticode checking of the SIP is based on the file extension. In Windows Vista,
        /// the list of extensions is processed from the registry key 
        /// HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography\OID\EncodingType 0\CodeSigning.
        /// In Windows XP and Windows Server 2003, the SIP for the file type 
        /// is determined through the SIPDispatch application programming interface (API) call
        /// in the registry located at HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Cryptography\Oid 
        /// (with the \EncodingType 0 appended after the \Oid key in Windows Vista).
        /// The HKEY_CLASSES_ROOT registry location is used to map COM objects. 
        public static TrustStatus GetTrustStatus(string fileName)
        {
            TrustStatus trustStatus = TrustStatus.UntrustedFile;
            try
            {
                //Check for the parameters
                if (string.IsNullOrEmpty(fileName) == false)
                {
                    if (File.Exists(fileName) == true)
                    {
                        trustStatus = WinVerifyTrust(fileName);
                        //Authenticode certificate of the catched file is valid
                        //Check the fileName passed and validate against the valid vendor certificate thumbprints
                        if (trustStatus == TrustStatus.FileTrusted)
                        {
                            //Check trust again by checking the certificate thumbprint
                            //This is a fail safe by WinVerifyTrust
                            trustStatus = EvritraCertificateStatus(fileName);
                        }
                    }
                    else
                    {
                        trustStatus = TrustStatus.FileNotFound;
                    }
                }
                else
                {
                    trustStatus = TrustStatus.InValidFilenamePassed;
                }
            }
            catch
            {
            }
            return trustStatus;
        }

        /// <summary>
        /// Uses the WinVerifyTrust function to validate an Authenticode signature. 
        /// http://www.geoffchappell.com/viewer.htm?doc=studies/windows/km/crypto/functions/winverifytrust.htm
        /// 
        /// HRESULT WINAPI WinVerifyTrust(
        /// __in          HWND hwnd,
        /// __in          GUID *pgActionID,
        /// __in          LPVOID pWVTData
        /// );
        /// http://msdn.microsoft.com/en-us/library/aa388208(VS.85).aspx
        /// Return Value:
        /// ERROR_SUCCESS (0): The function verified that a subject is trusted for the
        /// specified action.
        /// TRUST_E_xxx: The function failed to verify that the subject is trusted for
        /// the specified action. For common return values, see Return Values.
        /// </summary>
        private static TrustStatus WinVerifyTrust(string fileName)
        {
            TrustStatus trustStatus = TrustStatus.WinVerifyTrustFailed;

            //	Use default code signing EKU.
            Guid actionGuid = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
            uint result = 0;
            using (WINTRUST_FILE_INFO wfile =
                new WINTRUST_FILE_INFO(fileName, Guid.Empty))
            using (UnmanagedPointer guidPtr = new UnmanagedPointer(
                Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Guid))),
                AllocMethod.HGlobal))
            using (UnmanagedPointer wvtDataPtr = new UnmanagedPointer(
                Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WINTRUST_DATA))),
                AllocMethod.HGlobal))
            {
                WINTRUST_DATA data = new WINTRUST_DATA(wfile);

                //	
                //	P/Invoke requires that the caller allocate memory
                //	for non-primitive structures using AllocHGlobal
                //	or AllocCoTaskMem, and use the Marshal.StructureToPtr
                //	method to marshal the structure from a managed to an unmanaged block of memory.
                //	
                IntPtr pGuid = guidPtr;
                IntPtr pData = wvtDataPtr;

                Marshal.StructureToPtr(actionGuid, pGuid, true);
                Marshal.StructureToPtr(data, pData, true);

                result = WinVerifyTrust(IntPtr.Zero, pGuid, pData);
                data.Dispose();
                if (result == 0)
                {
                    trustStatus = TrustStatus.FileTrusted;
                }
            }
            return trustStatus;
        }
        #endregion

        #region Valid Thumprints

        /// <summary>
        /// List of valid thumprints
        /// </summary>
        /// <returns></returns>
        private static List<string> GetValidThumprints()
        {
            //\u200E - Insert specific characters from the keyboard
            //left to right
            return new List<string>(new string[] { 
                "\u200E007790f6561dad89b0bcd85585762495e358f8a5",
                "\u200E01E88C4B67D0A17C8199DAAAFBB6E4D1C9AE078F",
                "\u200E037F4C3417A255E0D2DC49A2B6AB8F73AAC70566",                           
                "\u200E087c2825882a917093e485ec0d400c52c4ff7c7a",
                "\u200E0D3503BA760D79208664EB242790D908CAD94D70",
                "\u200E0d78c8e935f04e9aaf4b3b483e1dfa60ce5c4602",
                "12d4872bc3ef019e7e0b6f132480ae29db5b1ca3",
                "14e9eee313c7c696fda60c03ac1e8615fbcdc1b3",
                "194BCC554216F9E514A8C76DF4406CA01C95E6AB",
                "\u200E197a4aebdb25f0170079bb8c73cb2d655e0018a4",
                "\u200E29F99406A394B3F570863BA709DBD629681019BE",
                "2cdac5a156aaeaf328a09a944e130e4c1870e6b4",
                "48e024a64dd2dd7c3a121bc03b0192d0724c148f",
                "\u200E3103B8559B1F54F992E93E7E5E7F8669DD872193",
                "32F30882622B87CF8856C63DB873DF0853B4DD27",
                "\u200E48E024A64DD2DD7C3A121BC03B0192D0724C148F",
                "\u200E495847a93187cfb8c71f840cb7b41497ad95c64f",
                "\u200E4EA167AFF233D55252BA00E88FF9686001F76C9C",
                "\u200E4eb6d578499b1ccf5f581ead56be3d9b6744a5e5",
                "\u200E4ED906C8DD5648052FB2194F405506B84E9255D7",
                "\u200E4FAC44FB51C81ADEA5EA87413657984F5D127598",
                "52495394309dd6ed3e41b562abbcc33888a69c9e",
                "\u200E57618828FC5D838BEFC832DD5144337A35AE7421",
                "5c52cfda009e757a2a096f8c9dcb8f214aff794a",
                "58455389CF1D0CD6A08E3CE216F65ADFF7A86408",
                "5ea07bca7948aa8f74875f67f8a67d76cd91a3e9",
                "630105053d531f3f61e8f36dd7e22ca872d469e0",
                "742C3192E607E424EB4549542BE1BBC53E6174E2",
                "\u200E7FB04AAAF7A289857356AE1CD5F8FE20AA9881A8",
                "885926FD4E17BFD8FD3A9105AAC30D532D0CFDCB",
                "8FBE4D070EF8AB1BCCAF2A9D5CCAE7282A2C66B3",
                "\u200E9549B6A6CC9AD86789710820F5C82CFA6CA70D32",
                "9DC2D09D1C34A7DBB52FD459F06B6DAC949F5385",
                "a1db6393916f17e4185509400415c70240b0ae6b",
                "B105D14DC20BD133C6F6B1A2C98545FFC80DB63F",
                "\u200Ebec66acc61a3e0fd22f70be1da74302ef42b3e84",
                "\u200Ebfa5731783161121244034554512adae0aeedcc0",
                "c818bcdc5fa50807ddc42480adf5c1c1189c75e2",
                "\u200ED566EA75A379B6006AA1D102E9A81A42C9384FAC",
                "\u200ED8FD5454A7201930810FF3E1458884037DB2DF89",
                "E8DB74E5FC68E47EF02EB8F575ECC9EEF255515E",
                "fb18d839a78c599c965681fab70c2b044ef7a3f5",
                "f052923f193514c637df5b70fa84b5a82e848476"
            });
        }
        #endregion

        #region ChainInfo
        /// <summary>
        /// This code is primarily  to debug and find other manufactrurer drivers if any Evritra key injected or vice versa
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static StringBuilder GetChainInfo(string fileName, bool displayCorrectChainsAlso)
        {
            StringBuilder stringBuilder = new StringBuilder();
            List<string> validThumbprints = GetValidThumprints();
            bool isValid = false;
            try
            {
                if (!String.IsNullOrEmpty(fileName))
                {
                    if (File.Exists(fileName))
                    {
                        X509Certificate cert = X509Certificate.CreateFromSignedFile(fileName);
                        if (null != cert)
                        {
                            if (cert.Subject.IndexOf("EVRITRA", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                stringBuilder.AppendLine(fileName);
                                X509Chain x509Chain = new X509Chain();
                                X509Certificate2 x509Cert2 = new X509Certificate2(cert);
                                x509Chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                                x509Chain.Build(x509Cert2);
                                foreach (var element in x509Chain.ChainElements)
                                {
                                    if (element != null && null != element.Certificate)
                                    {
                                        if (!String.IsNullOrEmpty(element.Certificate.Thumbprint))
                                        {
                                            stringBuilder.Append("\t");
                                            stringBuilder.Append(element.Certificate.Thumbprint);
                                            stringBuilder.Append("\t");
                                            stringBuilder.AppendLine(element.Certificate.Subject);
                                            if (validThumbprints.FirstOrDefault(thumbprint => thumbprint.Equals(element.Certificate.Thumbprint, StringComparison.InvariantCultureIgnoreCase)) == null)
                                            {
                                                isValid = true;
                                            }                                                                                        
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            if(!displayCorrectChainsAlso && !isValid)
            {
                stringBuilder = null;
            }
            return stringBuilder;
        }
        #endregion

        #region Check if the file passed has a Evritra certificate
        /// <summary>
        /// 1) Check if the file contains any data (NULL/empty)
        /// 2) Check for the file trust done by WinVerifyTrust
        /// 3) Read the certificate thumbprint
        /// 
        /// This is a fallback in case WinVerifyTrust false positives
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static TrustStatus EvritraCertificateStatus(string fileName)
	    {
            TrustStatus trustStatus = TrustStatus.UntrustedFile;
            try
            {
                TrustStatus returnTrustStatus = TrustStatus.FileTrusted;
                var validThumbprints = GetValidThumprints();
                if (!String.IsNullOrEmpty(fileName))
                {
                    if (File.Exists(fileName))
                    {
                       
                        X509Certificate cert = X509Certificate.CreateFromSignedFile(fileName);
                        if (null != cert)
                        {
                            var fileCert2 = new X509Certificate2(cert);
                            if (!String.IsNullOrEmpty(fileCert2.Thumbprint))
                            {
                                if (validThumbprints.FirstOrDefault(thumbprint =>  thumbprint.Equals(fileCert2.Thumbprint, StringComparison.InvariantCultureIgnoreCase)) == null)
                                {
                                    returnTrustStatus = TrustStatus.NotEvritraCertificate;
                                }
                            }
                        }
                        else
                        {
                            returnTrustStatus = TrustStatus.FileNotSigned;
                        }
                    }
                    else
                    {
                        returnTrustStatus = TrustStatus.FileNotFound;
                    }
                }
                else
                {
                    returnTrustStatus = TrustStatus.InValidFilenamePassed;
                }
                trustStatus = returnTrustStatus;
            }
            catch
            {
            }
            return trustStatus;
        }
        #endregion
    }
}

/*
 * Checks whether a binary on disk carries a valid Authenticode signature from an accepted
 * certificate. GetTrustStatus first asks the Windows WinVerifyTrust API, with no UI and no
 * revocation checking. Only when that succeeds does it compare the file's signing certificate
 * thumbprint with the fixed list from GetValidThumprints. GetChainInfo separately builds the
 * signer's certificate chain and reports each element's thumbprint and subject, flagging any
 * element missing from that list. The native call needs its structures and the action GUID in
 * HGlobal memory; WINTRUST_FILE_INFO, WINTRUST_DATA and UnmanagedPointer own those blocks and
 * release them on Dispose.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Evritra.Modern.Utilities.Services.Validation
{
    internal sealed class BinaryFileValidator
    {
        #region "API declaration"
        /// <summary>
        /// Records which allocator produced a pointer, so UnmanagedPointer frees it with the
        /// matching FreeHGlobal or FreeCoTaskMem.
        /// </summary>
        internal enum AllocMethod
        {
            HGlobal,
            CoTaskMem
        };

        /// <summary>
        /// These enum values are marshaled as 32-bit integers into WINTRUST_DATA, so each must
        /// equal the native constant it mirrors. UiChoice starts at 1 because the native UI choices
        /// do.
        /// </summary>
        private enum UiChoice
        {
            All = 1,
            NoUI,
            NoBad,
            NoGood
        };

        private enum RevocationCheckFlags
        {
            None = 0,
            WholeChain
        };

        private enum UnionChoice
        {
            File = 1,
            Catalog,
            Blob,
            Signer,
            Cert
        };

        private enum UIContext
        {
            Execute = 0,
            Install
        };

        private enum StateAction
        {
            Ignore = 0,
            Verify,
            Close,
            AutoCache,
            AutoCacheFlush
        };

        /// <summary>
        /// Bit values for dwProvFlags, which must match the native flag bits. The constructor below
        /// sets only RevocationCheckNone.
        /// </summary>
        private enum TrustProviderFlags
        {
            UseIE4Trust = 0x00000001,
            NoIE4Chain = 0x00000002,
            NoPolicyUsage = 0x00000004,
            RevocationCheckNone = 0x00000010,
            RevocationCheckEndCert = 0x00000020,
            RevocationCheckChain = 0x00000040,
            RecovationCheckChainExcludeRoot = 0x00000080,
            Safer = 0x00000100,
            HashOnly = 0x00000200,
            UseDefaultOSVerCheck = 0x00000400,
            LifetimeSigning = 0x00000800
        };

        /// <summary>
        /// Returns 0 when the signature verifies under the given action, and every nonzero value is
        /// treated below as a failure. Both pointers must refer to unmanaged memory the caller has
        /// filled, and hWnd is passed as zero.
        /// </summary>
        [DllImport("Wintrust.dll", EntryPoint = "WinVerifyTrust")]
        private static extern uint WinVerifyTrust([System.Runtime.InteropServices.In()] System.IntPtr hWnd,
   [System.Runtime.InteropServices.In()] System.IntPtr pgActionID, [System.Runtime.InteropServices.In()] System.IntPtr pWinTrustData);


        /// <summary>
        /// Field order, Pack = 8 and the Unicode charset must match the native WINTRUST_FILE_INFO
        /// layout, because StructureToPtr marshals this struct field by field into unmanaged
        /// memory.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode, Pack = 8)]
        internal struct WINTRUST_FILE_INFO : IDisposable
        {
            private UInt32 cbStruct;

            /// <summary>
            /// Marshaled as a pointer to a newly allocated Unicode copy of the path. Only
            /// Marshal.DestroyStructure frees that copy, and WINTRUST_DATA.Dispose calls it.
            /// </summary>
            [MarshalAs(UnmanagedType.LPTStr)]
            private string pcwszFilePath;

            private IntPtr hFile;
            private IntPtr pgKnownSubject;

            public WINTRUST_FILE_INFO(string fileName, Guid subject)
            {
                // cbStruct carries the marshaled size, which the native API reads to learn how
                // much of the structure is present.
                cbStruct = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(WINTRUST_FILE_INFO));
                pcwszFilePath = fileName;
                // The known-subject GUID is optional. Guid.Empty leaves the pointer zero, so there
                // is nothing for Dispose to free.
                if (subject != Guid.Empty)
                {
                    pgKnownSubject = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.Guid)));
                    System.Runtime.InteropServices.Marshal.StructureToPtr(subject, pgKnownSubject, true);
                }
                else
                {
                    pgKnownSubject = IntPtr.Zero;
                }
                hFile = IntPtr.Zero;
            }
            public void Dispose()
            {
                Dispose(true);
            }
            /// <summary>
            /// Frees only the known-subject block. The path is a managed string here; only its
            /// marshaled copy owns native memory.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (pgKnownSubject != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.DestroyStructure(pgKnownSubject, typeof(System.Guid));
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pgKnownSubject);
                }
            }
        };

        /// <summary>
        /// Mirrors the native WINTRUST_DATA field by field under the same layout rules.
        /// dwUnionChoice says what kind of structure pInfoStruct points to.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode, Pack = 8)]
        internal struct WINTRUST_DATA : IDisposable
        {
            private UInt32 cbStruct;   //DWORD
            private IntPtr pPolicyCallbackData;
            private IntPtr pSIPCallbackData;
            private UiChoice dwUIChoice;
            private RevocationCheckFlags fdwRevocationChecks;
            private UnionChoice dwUnionChoice;
            private IntPtr pInfoStruct;
            private StateAction dwStateAction;
            private IntPtr hWVTStateData;
            private IntPtr pwszURLReference;
            private TrustProviderFlags dwProvFlags;
            private UIContext dwUIContext;

            public WINTRUST_DATA(WINTRUST_FILE_INFO fileInfo)
            {
                cbStruct = (UInt32)System.Runtime.InteropServices.Marshal.SizeOf(typeof(WINTRUST_DATA));
                // The native structure holds a pointer to the file info, so the file info is
                // marshaled into its own HGlobal block. fDeleteOld is false because the block is
                // new and holds nothing to free.
                pInfoStruct = System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(WINTRUST_FILE_INFO)));
                System.Runtime.InteropServices.Marshal.StructureToPtr(fileInfo, pInfoStruct, false);
                dwUnionChoice = UnionChoice.File;
                pPolicyCallbackData = IntPtr.Zero;
                pSIPCallbackData = IntPtr.Zero;
                // Sets no UI, no revocation checks, StateAction.Ignore so no state is kept after
                // the call, and the Execute context.
                dwUIChoice = UiChoice.NoUI;
                fdwRevocationChecks = RevocationCheckFlags.None;
                dwStateAction = StateAction.Ignore;
                hWVTStateData = IntPtr.Zero;
                pwszURLReference = IntPtr.Zero;
                dwProvFlags = TrustProviderFlags.RevocationCheckNone;
                dwUIContext = UIContext.Execute;
            }
            public void Dispose()
            {
                Dispose(true);
            }
            /// <summary>
            /// Reads the marshaled file info back to free its known-subject GUID, then
            /// DestroyStructure frees the marshaled path string, and only then is the block freed.
            /// DestroyStructure needs the block still allocated, so this order cannot be reversed.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (dwUnionChoice == UnionChoice.File)
                {
                    WINTRUST_FILE_INFO fileInfo = (WINTRUST_FILE_INFO)System.Runtime.InteropServices.Marshal.PtrToStructure(pInfoStruct, typeof(WINTRUST_FILE_INFO));
                    fileInfo.Dispose();
                    System.Runtime.InteropServices.Marshal.DestroyStructure(pInfoStruct, typeof(WINTRUST_FILE_INFO));
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(pInfoStruct);
            }
        };

        /// <summary>
        /// Owns one unmanaged pointer and frees it with the allocator named by AllocMethod. The
        /// finalizer frees it if Dispose is never called, and zeroing m_ptr after the free stops a
        /// second Dispose from freeing it again.
        /// </summary>
        internal sealed class UnmanagedPointer : IDisposable
        {
            private IntPtr m_ptr;
            private AllocMethod m_meth;
            internal UnmanagedPointer(IntPtr ptr, AllocMethod method)
            {
                m_meth = method;
                m_ptr = ptr;
            }
            ~UnmanagedPointer()
            {
                Dispose(false);
            }
            private void Dispose(bool disposing)
            {
                if (m_ptr != IntPtr.Zero)
                {
                    if (m_meth == AllocMethod.HGlobal)
                        System.Runtime.InteropServices.Marshal.FreeHGlobal(m_ptr);
                    else if (m_meth == AllocMethod.CoTaskMem)
                        System.Runtime.InteropServices.Marshal.FreeCoTaskMem(m_ptr);

                    m_ptr = IntPtr.Zero;
                }
                if (disposing)
                    GC.SuppressFinalize(this);
            }
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            /// <summary>
            /// Lets an instance be passed wherever an IntPtr is expected. After disposal the value
            /// is zero.
            /// </summary>
            public static implicit operator IntPtr(UnmanagedPointer ptr)
            {
                return ptr.m_ptr;
            }
        }

        #endregion

        #region Public Enum
        /// <summary>
        /// Results of GetTrustStatus. FileTrusted is 0 and the others follow in declaration order.
        /// </summary>
        public enum TrustStatus
        {
            FileTrusted = 0,
            NotEvritraCertificate,
            FileNotFound,
            InValidFilenamePassed,
            CertificateContentsInvalid,
            FileNotSigned,
            WinVerifyTrustFailed,
            UntrustedFile
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// With displayCorrectChainsAlso false, a builder comes back only if some chain element's
        /// thumbprint is missing from the accepted list; otherwise the result is null. With true,
        /// the builder is always returned. It holds the file name and one tab-separated thumbprint
        /// and subject line per element, or nothing if the file is missing, the subject test fails
        /// or reading the signature throws. Example: a three-element chain whose root is not listed
        /// returns four lines even with false.
        /// </summary>
        public static StringBuilder GetChainInfo(string fileName, bool displayCorrectChainsAlso)
        {
            StringBuilder displayInfo = new StringBuilder();
            List<string> thumprints = GetValidThumprints();
            bool erronousCertificate = false;            
            try
            {
                if (!String.IsNullOrEmpty(fileName))
                {
                    if (File.Exists(fileName))
                    {
                        var cert = X509Certificate.CreateFromSignedFile(fileName);
                        if (null != cert)
                        {
                            // Only a certificate whose subject contains this fixed string, in any
                            // letter case, gets its chain listed. Any other certificate leaves the
                            // builder empty.
                            if (cert.Subject.IndexOf("EVRITRA", 0, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                displayInfo.AppendLine(fileName);
                                X509Chain chain = new X509Chain();
                                X509Certificate2 cert2 = new X509Certificate2(cert);

                                // Revocation is not checked, so building the chain needs no CRL
                                // lookups. The boolean from Build is not consulted, and the
                                // elements found are listed whether or not the chain validated.
                                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;                                
                                chain.Build(cert2);
                                foreach (X509ChainElement element in chain.ChainElements)
                                {
                                    if (element != null && null != element.Certificate)
                                    {
                                        if (!String.IsNullOrEmpty(element.Certificate.Thumbprint))
                                        {
                                            displayInfo.Append("\t");
                                            displayInfo.Append(element.Certificate.Thumbprint);
                                            displayInfo.Append("\t");
                                            displayInfo.AppendLine(element.Certificate.Subject);
                                            // The comparison ignores case, so a lowercase list
                                            // entry matches the uppercase hex that Thumbprint
                                            // returns. A single unmatched element marks the whole
                                            // result as erroneous.
                                            if (thumprints.Where(thumbprint => thumbprint.Equals(element.Certificate.Thumbprint, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() == null)
                                            {
                                                erronousCertificate = true;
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
            if (displayCorrectChainsAlso == false && erronousCertificate == false)
            {
                displayInfo = null;
            }
            return displayInfo;
        }

        // Check Trust Status of binary file in file system.
        public static TrustStatus GetTrustStatus(string fileName)
        {
            // UntrustedFile is the fallback and stays only if an exception escapes before any
            // other status is assigned. An empty name or a missing file gets its own status
            // without calling the API.
            TrustStatus trustStatus = TrustStatus.UntrustedFile;
            try
            {
                if (!String.IsNullOrEmpty(fileName))
                {
                    if (File.Exists(fileName))
                    {
                        // The thumbprint check runs only after the OS accepts the signature. A
                        // file signed with a listed certificate that fails WinVerifyTrust
                        // therefore reports WinVerifyTrustFailed, not the unlisted-certificate
                        // status.
                        trustStatus = WinVerifyTrust(fileName);
                        if (trustStatus == TrustStatus.FileTrusted)
                        {
                            trustStatus = EvritraCertificateStatus(fileName);
                        }
                    }
                    else
                        trustStatus = TrustStatus.FileNotFound;
                }
                else
                    trustStatus = TrustStatus.InValidFilenamePassed;
            }
            catch
            {
            }
            return trustStatus;
        }
        #endregion

        #region Private Helper Methods
        /// <summary>
        /// This overload takes a path. The three-IntPtr call inside it resolves to the native
        /// import because of its argument types.
        /// </summary>
        private static TrustStatus WinVerifyTrust(string fileName)
        {
            // Starts as WinVerifyTrustFailed and changes only when the API returns 0, so every
            // nonzero code maps to this one status.
            TrustStatus trustStatus = TrustStatus.WinVerifyTrustFailed;
            // constant used  with WinVerifyTrust
            Guid WINTRUST_ACTION_GENERIC_VERIFY_V2 = new Guid("{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}");
            uint lStatus = 0;

            // Guid.Empty means no known-subject block is allocated, so disposing this struct and
            // disposing the copy inside data.Dispose both find a zero pointer.
            using (var fileInfo = new WINTRUST_FILE_INFO(fileName, Guid.Empty))
            {
                // The API takes pointers, so the action GUID and WINTRUST_DATA are each copied
                // into an HGlobal block owned by an UnmanagedPointer. Each block is freed when its
                // using statement ends.
                using (var guidPtr = new UnmanagedPointer(System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(Guid))), AllocMethod.HGlobal))
                using (var wvtDataPtr = new UnmanagedPointer(System.Runtime.InteropServices.Marshal.AllocHGlobal(System.Runtime.InteropServices.Marshal.SizeOf(typeof(WINTRUST_DATA))), AllocMethod.HGlobal))
                {
                    WINTRUST_DATA data = new WINTRUST_DATA(fileInfo);

                    IntPtr pGuid = guidPtr;
                    IntPtr pData = wvtDataPtr;
                    System.Runtime.InteropServices.Marshal.StructureToPtr(WINTRUST_ACTION_GENERIC_VERIFY_V2, pGuid, true);
                    System.Runtime.InteropServices.Marshal.StructureToPtr(data, pData, true);
                    lStatus = WinVerifyTrust(IntPtr.Zero, pGuid, pData);
                    // Frees the file-info block and its marshaled path, which both data and the
                    // copy in pData point to. pData must not be passed to the API after this line.
                    data.Dispose();
                    if (lStatus == 0)
                    {
                        trustStatus = TrustStatus.FileTrusted;
                    }
                }
            }
            return trustStatus;

        }

        /// <summary>
        /// Builds a new list on every call. Callers match with a case-insensitive string.Equals, so
        /// an entry must equal a certificate's Thumbprint exactly apart from letter case.
        /// </summary>
        private static List<string> GetValidThumprints()
        {
            return new List<string>
            {
                "\u200E007790f6561dad89b0bcd85585762495e358f8a5", "\u200E01E88C4B67D0A17C8199DAAAFBB6E4D1C9AE078F",
                "\u200E037F4C3417A255E0D2DC49A2B6AB8F73AAC70566", "\u200E087c2825882a917093e485ec0d400c52c4ff7c7a",
                "\u200E0D3503BA760D79208664EB242790D908CAD94D70", "\u200E0d78c8e935f04e9aaf4b3b483e1dfa60ce5c4602",
                "12d4872bc3ef019e7e0b6f132480ae29db5b1ca3", "14e9eee313c7c696fda60c03ac1e8615fbcdc1b3",
                "194BCC554216F9E514A8C76DF4406CA01C95E6AB", "\u200E197a4aebdb25f0170079bb8c73cb2d655e0018a4",
                "\u200E29F99406A394B3F570863BA709DBD629681019BE", "2cdac5a156aaeaf328a09a944e130e4c1870e6b4",
                "48e024a64dd2dd7c3a121bc03b0192d0724c148f", "\u200E3103B8559B1F54F992E93E7E5E7F8669DD872193",
                "32F30882622B87CF8856C63DB873DF0853B4DD27", "\u200E48E024A64DD2DD7C3A121BC03B0192D0724C148F",
                "\u200E495847a93187cfb8c71f840cb7b41497ad95c64f", "\u200E4EA167AFF233D55252BA00E88FF9686001F76C9C",
                "\u200E4eb6d578499b1ccf5f581ead56be3d9b6744a5e5", "\u200E4ED906C8DD5648052FB2194F405506B84E9255D7",
                "\u200E4FAC44FB51C81ADEA5EA87413657984F5D127598", "52495394309dd6ed3e41b562abbcc33888a69c9e",
                "\u200E57618828FC5D838BEFC832DD5144337A35AE7421", "5c52cfda009e757a2a096f8c9dcb8f214aff794a",
                "58455389CF1D0CD6A08E3CE216F65ADFF7A86408", "5ea07bca7948aa8f74875f67f8a67d76cd91a3e9",
                "630105053d531f3f61e8f36dd7e22ca872d469e0", "742C3192E607E424EB4549542BE1BBC53E6174E2",
                "\u200E7FB04AAAF7A289857356AE1CD5F8FE20AA9881A8", "885926FD4E17BFD8FD3A9105AAC30D532D0CFDCB",
                "8FBE4D070EF8AB1BCCAF2A9D5CCAE7282A2C66B3", "\u200E9549B6A6CC9AD86789710820F5C82CFA6CA70D32",
                "9DC2D09D1C34A7DBB52FD459F06B6DAC949F5385", "a1db6393916f17e4185509400415c70240b0ae6b",
                "B105D14DC20BD133C6F6B1A2C98545FFC80DB63F", "\u200Ebec66acc61a3e0fd22f70be1da74302ef42b3e84",
                "\u200Ebfa5731783161121244034554512adae0aeedcc0", "c818bcdc5fa50807ddc42480adf5c1c1189c75e2",
                "\u200ED566EA75A379B6006AA1D102E9A81A42C9384FAC", "\u200ED8FD5454A7201930810FF3E1458884037DB2DF89",
                "E8DB74E5FC68E47EF02EB8F575ECC9EEF255515E", "fb18d839a78c599c965681fab70c2b044ef7a3f5", "f052923f193514c637df5b70fa84b5a82e848476"
            };
        }
        /// <summary>
        /// Checks only the leaf signing certificate that CreateFromSignedFile returns, not its
        /// chain. It reports FileTrusted when that thumbprint is listed, and also when the
        /// thumbprint is empty. Any exception leaves UntrustedFile.
        /// </summary>
        private static TrustStatus EvritraCertificateStatus(string fileName)
        {
            TrustStatus trustStatus = TrustStatus.UntrustedFile;
            try
            {
                // status collects the outcome and is copied to trustStatus only at the end of the
                // try. A throw in between therefore keeps the fallback rather than a half-decided
                // value.
                TrustStatus status = TrustStatus.FileTrusted;
                List<string> thumprints = GetValidThumprints();
                if (!String.IsNullOrEmpty(fileName))
                {
                    if (File.Exists(fileName))
                    {
                        var cert = X509Certificate.CreateFromSignedFile(fileName);
                        if (null != cert)
                        {
                            X509Certificate2 fileCert2 = new X509Certificate2(cert);
                            if (!String.IsNullOrEmpty(fileCert2.Thumbprint))
                            {
                                if (thumprints.Where(thumbprint => thumbprint.Equals(fileCert2.Thumbprint, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() == null)
                                {
                                    status = TrustStatus.NotEvritraCertificate;
                                }
                            }
                        }
                        else
                        {
                            status = TrustStatus.FileNotSigned;
                        }
                    }
                    else
                        status = TrustStatus.FileNotFound;
                }
                else
                    status = TrustStatus.InValidFilenamePassed;
                trustStatus = status;
            }
            catch
            {
            }
            return trustStatus;
        }
        #endregion

        /// <summary>
        /// Every member of the class is static or a nested type, so an instance carries no state.
        /// </summary>
        public BinaryFileValidator()
        { }
    }


}

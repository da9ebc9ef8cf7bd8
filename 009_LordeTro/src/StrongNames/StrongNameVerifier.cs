/*
 * Checks at run time that the running assembly carries a valid strong-name signature and, when a
 * token is given, an expected public key token. VerifyAssembly picks a path: when the runtime
 * version probe reaches a table threshold and CheckMonoRuntime is false, it hands the token to
 * ClrHost.VerifyAssembly, and otherwise to VerifyWithLegacyApi. ClrHost compares token bytes, then
 * walks a COM chain from CLRCreateInstance through a meta host and a runtime object to a
 * strong-name validator, which it asks to verify the file at the assembly's location. Any failure
 * on that path ends in one exception whose message names the assembly and, when present, the error
 * that caused it.
 */
namespace StrongNames
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    partial class StrongNameVerifier
    {
        /// <summary>
        /// Native import with one-byte boolean marshaling for the return and both flags;
        /// wasVerified is passed by reference so the native side can set it.
        /// </summary>
        [DllImport("mscoree.dll", EntryPoint = "StrongNameSignatureVerificationEx", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal static extern bool StrongNameSignatureVerificationEx(
            string filePath,
            [MarshalAs(UnmanagedType.U1)] bool forceVerification,
            [MarshalAs(UnmanagedType.U1)] ref bool wasVerified);

        public StrongNameVerifier()
        {
        }

        /// <summary>
        /// True when MonoRuntimeProbe's result for "Mono.Runtime", taken as 1 for null and 0
        /// otherwise, equals table entry 228; VerifyAssembly takes the COM path only when this
        /// returns false.
        /// </summary>
        static bool CheckMonoRuntime()
        {
            return (MonoRuntimeProbe.Invoke("Mono.Runtime") == null ? 1 : 0) == ConstantTable.Get(228);
        }
        /// <summary>
        /// Takes at most one of the two paths; the return after the ClrHost call keeps the legacy
        /// check from also running.
        /// </summary>
        internal static void VerifyAssembly()
        {
            // Expected public key token, handed unchanged to whichever path runs.
            string expectedToken = "WK8NCz6GpSY=";
            // The COM path needs both this version check and a false CheckMonoRuntime; failing
            // either one falls through to VerifyWithLegacyApi below.
            if (RuntimeVersionProbe.Execute(RuntimeDirectory.Invoke()) >= ConstantTable.Get(232))
            {
                if (!CheckMonoRuntime())
                {
                    ClrHost.VerifyAssembly(expectedToken);
                    return;
                }
            }
            VerifyWithLegacyApi(expectedToken);
        }

        /// <summary>
        /// Holds the interface ids and COM interop declarations for verifying through the hosting
        /// API; its only state is the five Guid fields, set once by the static constructor.
        /// </summary>
        class ClrHost
        {
            /// <summary>
            /// Class and interface ids for the strong-name validator, passed by ref to
            /// GetInterfaceFromRuntime.
            /// </summary>
            static Guid strongNameClassId;
            static Guid strongNameInterfaceId;
            /// <summary>
            /// Ids passed to CreateClrInstance to obtain the meta host.
            /// </summary>
            static Guid metaHostClassId;
            static Guid metaHostInterfaceId;
            /// <summary>
            /// Interface id requested from GetRuntime.
            /// </summary>
            static Guid runtimeInfoInterfaceId;

            /// <summary>
            /// Returns an HRESULT; VerifyViaClrApi treats only 0 as success and reads the instance
            /// pointer only then.
            /// </summary>
            [DllImport("mscoree.dll", EntryPoint = "CLRCreateInstance")]
            private static extern int CreateClrInstance(ref Guid classId, ref Guid interfaceId, ref IntPtr instance);

            public ClrHost()
            {
            }

            /// <summary>
            /// Fills the five ids from table entries, eleven per Guid in the order of the Guid
            /// constructor: one 32-bit, two 16-bit and eight byte parts. The runtime runs it before
            /// ClrHost first uses these fields, so VerifyViaClrApi always sees them set.
            /// </summary>
            static ClrHost()
            {
                strongNameClassId = new Guid((UInt32)ConstantTable.Get(348), (UInt16)ConstantTable.Get(352), (UInt16)ConstantTable.Get(356), (Byte)ConstantTable.Get(360), (Byte)ConstantTable.Get(364), (Byte)ConstantTable.Get(368), (Byte)ConstantTable.Get(372), (Byte)ConstantTable.Get(376), (Byte)ConstantTable.Get(380), (Byte)ConstantTable.Get(384), (Byte)ConstantTable.Get(388));
                strongNameInterfaceId = new Guid((UInt32)ConstantTable.Get(392), (UInt16)ConstantTable.Get(396), (UInt16)ConstantTable.Get(400), (Byte)ConstantTable.Get(404), (Byte)ConstantTable.Get(408), (Byte)ConstantTable.Get(412), (Byte)ConstantTable.Get(416), (Byte)ConstantTable.Get(420), (Byte)ConstantTable.Get(424), (Byte)ConstantTable.Get(428), (Byte)ConstantTable.Get(432));
                metaHostClassId = new Guid((UInt32)ConstantTable.Get(436), (UInt16)ConstantTable.Get(440), (UInt16)ConstantTable.Get(444), (Byte)ConstantTable.Get(448), (Byte)ConstantTable.Get(452), (Byte)ConstantTable.Get(456), (Byte)ConstantTable.Get(460), (Byte)ConstantTable.Get(464), (Byte)ConstantTable.Get(468), (Byte)ConstantTable.Get(472), (Byte)ConstantTable.Get(476));
                metaHostInterfaceId = new Guid((UInt32)ConstantTable.Get(480), (UInt16)ConstantTable.Get(484), (UInt16)ConstantTable.Get(488), (Byte)ConstantTable.Get(492), (Byte)ConstantTable.Get(496), (Byte)ConstantTable.Get(500), (Byte)ConstantTable.Get(504), (Byte)ConstantTable.Get(508), (Byte)ConstantTable.Get(512), (Byte)ConstantTable.Get(516), (Byte)ConstantTable.Get(520));
                runtimeInfoInterfaceId = new Guid((UInt32)ConstantTable.Get(524), (UInt16)ConstantTable.Get(528), (UInt16)ConstantTable.Get(532), (Byte)ConstantTable.Get(536), (Byte)ConstantTable.Get(540), (Byte)ConstantTable.Get(544), (Byte)ConstantTable.Get(548), (Byte)ConstantTable.Get(552), (Byte)ConstantTable.Get(556), (Byte)ConstantTable.Get(560), (Byte)ConstantTable.Get(564));
            }

            /// <summary>
            /// Compares the token first, then checks the signature; every exception from either
            /// step is caught and reported only through the final throw, and only when verified is
            /// false at that point.
            /// </summary>
            internal static void VerifyAssembly(string expectedPublicKeyToken)
            {
                // Start value from the table; when a throw comes before verified is reassigned, as
                // with a token mismatch, this value alone decides whether the caught error
                // surfaces.
                bool verified = (byte)ConstantTable.Get(296) != 0;
                Exception failure = null;
                try
                {
                    if (expectedPublicKeyToken != null)
                    {
                        // Token bytes are compared only when the string is longer than table entry
                        // 300 and AssemblyBytesReader returns bytes; a null, short or unreadable
                        // token skips straight to the signature check.
                        if (StringLengthHelper.Execute(expectedPublicKeyToken) > ConstantTable.Get(300))
                        {
                            byte[] expectedBytes = AssemblyBytesReader.Invoke(expectedPublicKeyToken);
                            if (expectedBytes != null)
                            {
                                byte[] actualBytes = PublicKeyTokenBuilder.Execute(
                                    AssemblyNameFactory.Execute(
                                        CurrentAssemblyProvider.Invoke()));
                                // Walks expectedBytes from the start index and step held in the
                                // table; an index past the end of actualBytes throws, which the
                                // catch records as the failure just like a mismatch.
                                for (int index = ConstantTable.Get(304); index < expectedBytes.Length;
                                    index += ConstantTable.Get(308))
                                {
                                    if (expectedBytes[index] != actualBytes[index])
                                    {
                                        throw ExceptionFactory.Invoke(
                                            "Public Key mistmatch");
                                    }
                                }
                            }
                        }
                    }

                    string location = AssemblyLocationReader.Execute(CurrentAssemblyProvider.Invoke());

                    // With no location there is no file to hand to the API, so verified takes
                    // table entry 312 instead of a checked result.
                    if (location == null || StringLengthHelper.Execute(location) == 0)
                    {
                        verified = (byte)ConstantTable.Get(312) != 0;
                    }
                    else
                    {
                        // A false result is turned into an exception so that it reaches the same
                        // catch and the same final message as other failures.
                        verified = VerifyViaClrApi(location);
                        if (!verified)
                        {
                            throw ExceptionFactory.Invoke(
                                "Verification via API failed.");
                        }
                    }
                }
                catch (Exception error)
                {
                    failure = error;
                }
                // Builds the message from the quoted assembly name; when a failure was caught, it
                // passes the message with ExceptionTextFormatter's text for that failure to
                // StringFormatter before throwing.
                if (!verified)
                {
                    string message = StringConcatenator.Invoke(
                        "Strong name validation for the assembly '",
                        StringQuoter.Execute(
                            AssemblyNameFactory.Execute(
                                CurrentAssemblyProvider.Invoke())),
                         "'  failed. Assembly not strong-named or is tampered. ");
                    if (failure != null)
                    {
                        message = StringFormatter.Invoke(message,
                            ExceptionTextFormatter.Execute(failure));
                    }
                    throw ExceptionFactory.Invoke(message);
                }
            }

            /// <summary>
            /// Acquires three COM objects in order, each from the one before: the meta host, the
            /// runtime for the current version and the strong-name validator. Each step goes on
            /// only when its HRESULT is 0 and PointerEqualityChecker accepts the pointer; any other
            /// outcome ends at the final return with table entry 344.
            /// </summary>
            static bool VerifyViaClrApi(string assemblyPath)
            {
                // Declared outside the try so the finally block can release whichever of the three
                // were obtained.
                IMetaHost metaHost = null;
                IRuntimeHost runtimeInfo = null;
                IStrongNameValidator validator = null;
                try
                {
                    IntPtr pointer = IntPtr.Zero;
                    int result = CreateClrInstance(ref metaHostClassId, ref metaHostInterfaceId, ref pointer);
                    if (result == 0)
                    {
                        if (PointerEqualityChecker.Invoke(
                                pointer,
                                IntPtr.Zero))
                        {
                            // The raw pointer is wrapped by ComObjectResolver and then passed to
                            // ComReferenceCounter; the same pair follows each later step.
                            metaHost = ComObjectResolver.Invoke(pointer) as IMetaHost;
                            ComReferenceCounter.Invoke(pointer);

                            // Runtime version string: AssemblyNameReader's result for the runtime
                            // directory, sliced from table entry 316 up to the index of the
                            // character at table entry 320, then passed with "v" to
                            // StringFormatter.
                            string version = AssemblyNameReader.Execute(
                                RuntimeDirectory.Invoke());
                            version = StringFormatter.Invoke(
                                "v",
                                StringSlicer.Execute(
                                    version,
                                    ConstantTable.Get(316), CharIndexFinder.Execute(version, (Char)ConstantTable.Get(320))));

                            pointer = IntPtr.Zero;
                            result = metaHost.GetRuntime(
                                version,
                                ref runtimeInfoInterfaceId,
                                out pointer);

                            if (result == 0)
                            {
                                if (PointerEqualityChecker.Invoke(pointer,
                                    IntPtr.Zero))
                                {
                                    runtimeInfo = ComObjectResolver.Invoke(pointer) as IRuntimeHost;
                                    ComReferenceCounter.Invoke(pointer);

                                    // Reset before the ref call, since GetInterfaceFromRuntime
                                    // receives the pointer's current value as well as writing it.
                                    pointer = IntPtr.Zero;
                                    result = runtimeInfo.GetInterfaceFromRuntime(
                                        ref strongNameClassId,
                                        ref strongNameInterfaceId,
                                        ref pointer);

                                    if (result == 0)
                                    {
                                        if (PointerEqualityChecker.Invoke(pointer,
                                            IntPtr.Zero))
                                        {
                                            validator = ComObjectResolver.Invoke(pointer) as IStrongNameValidator;
                                            ComReferenceCounter.Invoke(pointer);

                                            // wasVerified starts at table entry 324 and the force
                                            // flag comes from table entry 328; the callee may
                                            // overwrite wasVerified.
                                            Byte wasVerified = (Byte)ConstantTable.Get(324);
                                            result = validator.VerifySignature(
                                                assemblyPath,
                                                (Byte)ConstantTable.Get(328),
                                                ref wasVerified);

                                            // A nonzero HRESULT returns table entry 340 as a bool;
                                            // otherwise the result is true exactly when
                                            // (wasVerified equals entry 332), taken as 1 or 0,
                                            // equals entry 336. The finally block still runs
                                            // before this value is returned.
                                            return (result != 0
                                                ? ConstantTable.Get(340)
                                                : ((wasVerified == ConstantTable.Get(332) ? 1 : 0) == ConstantTable.Get(336) ? 1 : 0)) != 0;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Releases in the reverse order of acquisition, validator first, and clears
                    // each local; a null local is one that was never reached.
                    if (validator != null)
                    {
                        ComObjectReleaser.Invoke(validator);
                        validator = null;
                    }
                    if (runtimeInfo != null)
                    {
                        ComObjectReleaser.Invoke(runtimeInfo);
                        runtimeInfo = null;
                    }
                    if (metaHost != null)
                    {
                        ComObjectReleaser.Invoke(metaHost);
                        metaHost = null;
                    }
                }
                // Reached when any HRESULT is nonzero or a pointer check rejects a pointer.
                return ConstantTable.Get(344) != 0;
            }

            /// <summary>
            /// Declared with IUnknown layout, so the native slot each method calls is set by its
            /// position; GetRuntime must stay first for calls to reach the right slot.
            /// </summary>
            [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
            Guid("D332DB9E-B9B3-4125-8207-A14884F53216")]
            interface IMetaHost
            {
                [PreserveSig]
                int GetRuntime(
                    string runtimeVersion,
                    ref Guid interfaceId,
                    out IntPtr runtime);
                [PreserveSig]
                int GetVersionFromFile(
                    string filePath,
                    System.Text.StringBuilder buffer,
                    ref UInt32 bufferLength);
                [PreserveSig]
                int EnumerateRuntimes();
                [PreserveSig]
                int LoadLibraryHandle();
                [PreserveSig]
                int QueryRuntimeFlags();
                [PreserveSig]
                int ReleaseHandles();
                [PreserveSig]
                int GetHostStatus();

            };

            /// <summary>
            /// VerifySignature is reached by position: the twenty placeholders before it fix its
            /// slot, so adding, removing or reordering any of them would make the call land on a
            /// different native method.
            /// </summary>
            [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
            Guid("9FD93CCF-3280-4391-B3A9-96E1CDE77C8D")]
            interface IStrongNameValidator
            {
                [PreserveSig]
                int ValidationStep01();

                [PreserveSig]
                int ValidationStep02();

                [PreserveSig]
                int ValidationStep03();

                [PreserveSig]
                int ValidationStep04();

                [PreserveSig]
                int ValidationStep05();

                [PreserveSig]
                int ValidationStep06();

                [PreserveSig]
                int ValidationStep07();

                [PreserveSig]
                int ValidationStep08();

                [PreserveSig]
                int ValidationStep09();

                [PreserveSig]
                int ValidationStep10();

                [PreserveSig]
                int ValidationStep11();

                [PreserveSig]
                int ValidationStep12();

                [PreserveSig]
                int ValidationStep13();

                [PreserveSig]
                int ValidationStep14();

                [PreserveSig]
                int ValidationStep15();

                [PreserveSig]
                int ValidationStep16();

                [PreserveSig]
                int ValidationStep17();

                [PreserveSig]
                int ValidationStep18();

                [PreserveSig]
                int ValidationStep19();

                [PreserveSig]
                int ValidationStep20();

                /// <summary>
                /// Both flags travel as single bytes, matching the Byte values built in
                /// VerifyViaClrApi.
                /// </summary>
                [PreserveSig]
                int VerifySignature(
                    string filePath,
                    Byte forceVerification,
                    ref Byte wasVerified);

                [PreserveSig]
                int ValidationStep21();

                [PreserveSig]
                int ValidationStep22();

                [PreserveSig]
                int ValidationStep23();

                [PreserveSig]
                int ValidationStep24();

            };

            /// <summary>
            /// Same layout rule: the six placeholders before GetInterfaceFromRuntime set its slot,
            /// and the ones after it are never called here.
            /// </summary>
            [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
            Guid("BD39D1D2-BA2F-486a-89B0-B4B0CB466891")]
            interface IRuntimeHost
            {
                [PreserveSig]
                int RuntimeStep01();

                [PreserveSig]
                int RuntimeStep02();

                [PreserveSig]
                int RuntimeStep03();

                [PreserveSig]
                int RuntimeStep04();

                [PreserveSig]
                int RuntimeStep05();

                [PreserveSig]
                int RuntimeStep06();

                [PreserveSig]
                int GetInterfaceFromRuntime(
                    ref Guid classId,
                    ref Guid interfaceId,
                    ref IntPtr instance);

                [PreserveSig]
                int RuntimeStep07();

                [PreserveSig]
                int RuntimeStep08();

                [PreserveSig]
                int RuntimeStep09();

                [PreserveSig]
                int RuntimeStep10();

                [PreserveSig]
                int RuntimeStep11();
            };
        }
    }
}

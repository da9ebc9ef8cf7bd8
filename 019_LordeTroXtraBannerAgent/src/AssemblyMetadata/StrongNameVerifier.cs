/*
 * Checks at run time that the executing assembly carries an expected public key token and a
 * strong-name signature that verifies, throwing an Exception otherwise. EnsureStrongName picks one
 * of two paths: the ClrVerifier path reaches a strong-name verifier through COM objects from
 * CLRCreateInstance, and the other path calls the exported StrongNameSignatureVerificationEx
 * directly. Both paths first compare the base64-decoded token byte by byte with the assembly's
 * token, then verify the file at Assembly.Location. Both treat an empty location as success, and
 * both collect any failure into one exception that names the assembly.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace AssemblyMetadata
{
	internal class StrongNameVerifier
	{
		/// <summary>
		/// Both bool arguments are marshalled as one-byte values (U1), not the default four-byte
		/// BOOL. The native call writes wasVerified, which says whether verification actually ran.
		/// </summary>
		[DllImport("mscoree.dll", EntryPoint = "StrongNameSignatureVerificationEx", CharSet = CharSet.Unicode)]
		internal static extern bool StrongNameSignatureVerificationEx(string filePath,
																	  [MarshalAs(UnmanagedType.U1)] bool forceVerification,
																	  [MarshalAs(UnmanagedType.U1)] ref bool wasVerified);

		/// <summary>
		/// Type.GetType returns null when no type of that name can be loaded, so a non-null result
		/// is taken to mean the Mono runtime.
		/// </summary>
		private static bool IsMonoRuntime()
		{
			return (null != Type.GetType("Mono.Runtime"));
		}

		/// <summary>
		/// Only runtimes with major version 4 or later that are not Mono use the COM-based
		/// ClrVerifier path; every other runtime uses the direct export. Either path throws on
		/// failure, so returning normally means the check passed.
		/// </summary>
		internal static void EnsureStrongName()
		{
			// The base64 token is decoded and compared with the assembly's public key token in
			// both paths.
			string VerificationKey1 = "WK8NCz6GpSY=";

			if ((Environment.Version.Major >= 4) && (!IsMonoRuntime()))
				ClrVerifier.VerifyViaClr(VerificationKey1);
			else
				VerifyAssemblyStrongName(VerificationKey1);
		}

		/// <summary>
		/// success starts false and becomes true only on a passed signature check, an empty
		/// location, or a missing native library. Every other outcome, caught exceptions included,
		/// ends in the combined exception below.
		/// </summary>
		internal static void VerifyAssemblyStrongName(string expectedToken)
		{
			Exception lastEx = null;
			bool success = false;

			try
			{
				//If a key is specified, matches against this key
				if( (null != expectedToken) &&
					(expectedToken.Length > 0) &&
					( null != expectedToken ) )
				{
					byte []ret = Convert.FromBase64String( expectedToken);
					if( null != ret )
					{
						byte []publicKeyToken = Assembly.GetExecutingAssembly().GetName().GetPublicKeyToken();

						for(int i = 0;i < ret.Length;i++)
						{
							// A mismatch throws here, and the catch below turns it into the final
							// failure message.
							if( ret[i] != publicKeyToken[i] )
								throw new Exception("Public key mistmatch");
						}
					}
				}

				bool verified = false;
				// Location is an empty string for an assembly loaded from bytes. In that case the
				// signature call is skipped and success is set to true.
				string location = Assembly.GetExecutingAssembly().Location;
				if( ( null != location )
					&& ( location.Length > 0 ) )
				{
					// forceVerification is true, so the check is requested even where verification
					// might otherwise be skipped for this file.
					bool result = 
						StrongNameSignatureVerificationEx
							(location, 
							 true, 
							 ref verified);

					// Success needs both conditions: the call must return true and the wasVerified
					// flag must be set.
					success = verified ? 
						result : false;

				
					if( ! success )
						throw new Exception( string.Format("Verification via API failed. Verified = {0}, Return={1}, Location={2}",
							verified, 
							result,
							location));
				}
				else
				{
					success = true;
				}
			}
			catch( DllNotFoundException )
			{
				success = true;
			}
			catch(Exception ex)
			{
				lastEx = ex;
			}

			if( ! success )
			{
				string ex = "Strong name validation for the assembly '" +
					Assembly.GetExecutingAssembly().GetName().Name +
					"'  failed. Assembly not strong-named or is tampered. ";

				// The inner exception's message and full type name are added, so a token mismatch
				// and an interop error give different texts.
				if( null != lastEx )
				{
					ex += lastEx.Message +  " (" + lastEx.GetType().FullName + ")";
				}

				throw new Exception(Convert.ToString(ex));
			}
		}

		/// <summary>
		/// Wraps CLR hosting COM interfaces. The Guid fields are passed by ref to the native calls,
		/// which is why they are fields and not constants.
		/// </summary>
		private class ClrVerifier
		{
			[DllImport("mscoree.dll", EntryPoint = "CLRCreateInstance")]
			static extern Int32 ClrCreateInstance(ref Guid classId,
												  ref Guid interfaceId,
												  ref IntPtr instance);

			// class ID for CLRStrongName - {B79B0ACD-F5CD-409b-B5A5-A16244610B92}
			private static Guid StrongNameClassId = new Guid(
				0xB79B0ACD, 0xF5CD, 0x409b, 0xB5, 0xA5, 0xA1, 0x62, 0x44, 0x61, 0x0B, 0x92);

			// interface ID for ICLRStrongName - {9FD93CCF-3280-4391-B3A9-96E1CDE77C8D}
			private static Guid StrongNameInterfaceId = new Guid(
				0x9FD93CCF, 0x3280, 0x4391, 0xB3, 0xA9, 0x96, 0xE1, 0xCD, 0xE7, 0x7C, 0x8D);

			// class ID for CLRMetaHost - {9280188d-0e8e-4867-b30c-7fa83884e8de}
			private static Guid MetaHostClassId = new Guid(
				0x9280188d, 0xe8e, 0x4867, 0xb3, 0xc, 0x7f, 0xa8, 0x38, 0x84, 0xe8, 0xde);

			// interface ID for ICLRMetaHost - {D332DB9E-B9B3-4125-8207-A14884F53216}
			private static Guid MetaHostInterfaceId = new Guid(
				0xD332DB9E, 0xB9B3, 0x4125, 0x82, 0x07, 0xA1, 0x48, 0x84, 0xF5, 0x32, 0x16);

			// Interface ID for ICLRRuntimeInfo - {BD39D1D2-BA2F-486a-89B0-B4B0CB466891}
			private static Guid RuntimeInfoInterfaceId = new Guid(
				0xBD39D1D2, 0xBA2F, 0x486a, 0x89, 0xB0, 0xB4, 0xB0, 0xCB, 0x46, 0x68, 0x91);

			/// <summary>
			/// Follows the same token-then-location steps as VerifyAssemblyStrongName but checks
			/// the signature through VerifyFileSignature. Unlike that method, it does not catch
			/// DllNotFoundException separately, so a missing mscoree.dll is caught as a general
			/// Exception and ends in failure. Its message adds only the inner exception's Message.
			/// </summary>
			internal static void VerifyViaClr(string expectedToken)
			{
				bool success = false;
				Exception lastEx = null;

				try
				{
					if ((null != expectedToken) &&
						(expectedToken.Length > 0) &&
						(null != expectedToken))
					{
						byte[] ret = Convert.FromBase64String(expectedToken);

						if (null != ret)
						{
							byte[] publicKeyToken =
								Assembly.GetExecutingAssembly().GetName().
									GetPublicKeyToken();

							for (int i = 0; i < ret.Length; i++)
							{
								if (ret[i] != publicKeyToken[i])
									throw new Exception("Public Key mistmatch");
							}

						}
					}

					string location = 
						Assembly.GetExecutingAssembly().Location;
					if ((null != location) &&
						(location.Length > 0))
					{
						success = VerifyFileSignature(location);
						if (!success)
							throw new Exception("Verification via API failed.");
					}
					else
					{
						success = true;
					}
				}
				catch (Exception ex)
				{
					lastEx = ex;
				}

				if (!success)
				{
					string ex = "Strong name validation for the assembly '" + 
						System.Reflection.Assembly.GetExecutingAssembly().GetName().Name +
						"'  failed. Assembly not strong-named or is tampered. ";

					if (null != lastEx)
					{
						ex += lastEx.Message;
					}

					throw new Exception(ex);
				}
			}

			/// <summary>
			/// Walks metahost, then runtime info, then the strong-name interface. Each step
			/// continues only when the HRESULT is 0 and the pointer is non-null. A failure at any
			/// step falls through to return false, and an exception from a call propagates to
			/// VerifyViaClr after the finally block runs.
			/// </summary>
			private static bool VerifyFileSignature(string filePath)
			{
				IMetaHost metaHost = null;
				IRuntimeInfo runtimeInfo = null;
				IStrongNameVerifier strongName = null;

				try
				{
					IntPtr pointer = IntPtr.Zero;

					Int32 hr = 
						ClrCreateInstance(
							ref MetaHostClassId, 
							ref MetaHostInterfaceId,
							ref pointer);

					if ((0 == hr) && (IntPtr.Zero != pointer))
					{
						metaHost =
							Marshal.GetObjectForIUnknown(pointer)
							as IMetaHost;

						// GetObjectForIUnknown gives a runtime callable wrapper that holds its own
						// reference. The reference returned through the out pointer is therefore
						// released right away.
						Marshal.Release(pointer);

						// The runtime is looked up by its version string minus the revision part.
						// For example, "4.0.30319.42000" is cut at its last '.' to "4.0.30319",
						// and the method then requests "v4.0.30319".
						string version =
							Environment.Version.ToString();
						version =
							"v" + version.Substring(0, version.LastIndexOf('.'));

						pointer = IntPtr.Zero;
						hr = metaHost.GetRuntime(
							version, ref RuntimeInfoInterfaceId,
							out pointer);

						if ((0 == hr) && (IntPtr.Zero != pointer))
						{
							runtimeInfo = Marshal.GetObjectForIUnknown(pointer) as IRuntimeInfo;
							Marshal.Release(pointer);

							pointer = IntPtr.Zero;
							hr = runtimeInfo.GetInterface(
								ref StrongNameClassId,
								ref StrongNameInterfaceId, ref pointer);

							if ((0 == hr) && (IntPtr.Zero != pointer))
							{
								strongName = Marshal.GetObjectForIUnknown(pointer) as IStrongNameVerifier;
								Marshal.Release(pointer);

								// Flag 0x1 forces verification. verified receives a nonzero byte
								// only when verification ran and passed.
								byte verified = 0x0;

								hr =
									strongName.
										VerifySignature(
										filePath,
										0x1,
										ref verified);

								// Returns true only when the call succeeded and the verified flag
								// is nonzero.
								return ((0 == hr) && (0 != verified));
							}
						}
					}
				}
				finally
				{
					// Releases the wrappers in reverse order of acquisition. This runs on every
					// exit, including the early return above.
					if (strongName != null)
					{
						Marshal.ReleaseComObject(strongName);
						strongName = null;
					}

					if (runtimeInfo != null)
					{
						Marshal.ReleaseComObject(runtimeInfo);
						runtimeInfo = null;
					}

					if (metaHost != null)
					{
						Marshal.ReleaseComObject(metaHost);
						metaHost = null;
					}
				}
				return false;
			}

			/// <summary>
			/// CLR meta host
			/// </summary>
			[ComImport]
			[GuidAttribute("D332DB9E-B9B3-4125-8207-A14884F53216")]
			[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
			private interface IMetaHost
			{
				/// <summary>
				/// PreserveSig returns the HRESULT as Int32 instead of turning a failure code into
				/// an exception, which lets the callers test hr against 0.
				/// </summary>
				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 GetRuntime(
					string version,
					ref Guid interfaceId,
					out IntPtr runtime);

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 GetVersionFromFile(
					string filePath,
					System.Text.StringBuilder buffer,
					ref uint bufferLength);

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IMetaHostMember3();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IMetaHostMember4();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IMetaHostMember5();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IMetaHostMember6();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IMetaHostMember7();
			}

			/// <summary>
			/// CLR strong name
			/// </summary>
			[ComImport]
			[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
			[Guid("9FD93CCF-3280-4391-B3A9-96E1CDE77C8D")]
			private interface IStrongNameVerifier
			{
				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember01();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember02();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember03();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember04();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember05();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember06();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember07();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember08();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember09();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember10();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember11();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember12();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember13();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember14();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember15();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember16();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember17();
				
				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember18();
				
				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember19();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember20();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 VerifySignature(
					String filePath,
					byte forceVerification,
					ref byte wasVerified
				);

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember22();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember23();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember24();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IStrongNameMember25();
			}

			/// <summary>
			/// CLR Info
			/// </summary>
            [ComImport]
            [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
            [Guid("BD39D1D2-BA2F-486a-89B0-B4B0CB466891")]
			private interface IRuntimeInfo
			{
				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember01();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember02();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember03();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember04();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember05();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember06();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 GetInterface(ref Guid classId, ref Guid interfaceId, ref IntPtr instance);

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember08();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember09();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember10();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember11();

				[MethodImplAttribute(MethodImplOptions.PreserveSig)]
				Int32 IRuntimeInfoMember12();
			}
		}
	}
}

/*
 * Static helpers for a signature service: they check whether a service client may call a given
 * member, record client status rows, test a user against a signature's groups, and resolve
 * placeholder values or a finished signature text for a user. Each data-context use follows the
 * same pattern: create a UnifiedEMailSignatureContext through InstanceHolder127.Call, work inside
 * try, and in finally pass it to InstanceHolder080 when it is non-null. CheckServiceClientAccess
 * calls WriteClientStatus on both its failure and success paths. The three user-facing methods
 * build a data source provider from settings read off ClientSource.Call(), and
 * GetPlaceholderValues and LoadEMailSignature feed it into a PlaceHolderModifer. Every method
 * catches Exception, passes it to ExceptionLogger, and returns a fallback value instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;

namespace Core
{
	internal static class SignatureServiceHelper
	{
		/// <summary>
		/// callerName is filled in by the compiler with the calling member's name unless it is
		/// passed explicitly. That name is what the attribute check below matches, so wrapping this
		/// call in another helper changes which member is checked.
		/// </summary>
		internal static bool CheckServiceClientAccess(Guid serviceClientId, [CallerMemberName] string callerName = null)
		{
			try
			{
				UnifiedSignatureServiceClient serviceClient;
				// A client id for which InstanceHolder0482.Call(serviceClientId, Guid.Empty) is
				// true is rejected before any context is opened. The throw lands in the outer
				// catch, so it only changes the return value.
				if (InstanceHolder0482.Call(serviceClientId, Guid.Empty))
				{
					throw SharedHolder57.Call(StringPool.GetString(10782));
				}
				Token94.CallInstance(InstanceHolder0142.Call(), Token87.Call(StringPool.GetString(11095), StringPool.GetString(33107), serviceClientId), (EventSeverity)ConstantPool.ReadInt32(3644));
				UnifiedEMailSignatureContext unifiedEMailSignatureContext = InstanceHolder127.Call();
				try
				{
					// Fetches the first client row whose id equals serviceClientId, or null when
					// none exists.
					serviceClient = Queryable.FirstOrDefault<UnifiedSignatureServiceClient>(SingletonHolder04.CallInstance(unifiedEMailSignatureContext), client => client.UnifiedSignatureServiceClientId == serviceClientId);
					if (serviceClient == null)
					{
						// A status row is written for the unknown id before the throw.
						// WriteClientStatus opens its own context, so this runs while this
						// method's context is still open.
						WriteClientStatus(serviceClientId, (UnifiedSignatureServiceClientStatus)ConstantPool.ReadInt32(3660), (UnifiedSignatureServiceClientState)ConstantPool.ReadInt32(3664), "", (UnifiedSignatureServiceOperationStatus)ConstantPool.ReadInt32(3668));
						throw SharedHolder57.Call(StringPool.GetString(11222));
					}
					Token94.CallInstance(InstanceHolder0142.Call(), Token99.Call(StringPool.GetString(33190), new object[] { StringPool.GetString(33107), ClientNameReader.CallInstance(serviceClient), InstanceHolder0472.Call(ClientStatusReader.CallInstance(serviceClient)), callerName }), (EventSeverity)ConstantPool.ReadInt32(3692));
					// Reflection check: takes the methods of every type returned through
					// InstanceHolder017/InstanceHolder045 and picks the first method whose name,
					// compared by InstanceHolder0362, matches callerName. It then reads that
					// method's attributes through Token13 and keeps the ServiceAccessAttribute
					// entries. Access is refused unless one of them has a Token06 value equal to
					// the client's value from ClientStatusReader. If several types declare a
					// method with the same name, only the first one found is consulted.
					if (Enumerable.FirstOrDefault<ServiceAccessAttribute>(Enumerable.OfType<ServiceAccessAttribute>(Token13.Call(Enumerable.FirstOrDefault<MethodInfo>(Enumerable.SelectMany<Type, MethodInfo>(InstanceHolder017.CallInstance(InstanceHolder045.Call()), type => InstanceHolder0662.CallInstance(type)), method => InstanceHolder0362.Call(InstanceHolder116.CallInstance(method), callerName)))), attribute => Token06.CallInstance(attribute) == ClientStatusReader.CallInstance(serviceClient)) == null)
					{
						throw SharedHolder57.Call(StringPool.GetString(33374));
					}
				}
				finally
				{
					// The context is released here whether the lookup succeeded or threw, before
					// the success status is written.
					if (unifiedEMailSignatureContext != null)
					{
						InstanceHolder080.CallInstance(unifiedEMailSignatureContext);
					}
				}
				// serviceClient is only read here after the context above has been released.
				Token94.CallInstance(InstanceHolder0142.Call(), Token99.Call(StringPool.GetString(33518), new object[] { StringPool.GetString(33107), serviceClientId, Token65.CallInstance(serviceClient), ClientStatusMapper.CallInstance(serviceClient), Token83.CallInstance(serviceClient) }), (EventSeverity)ConstantPool.ReadInt32(3720));
				WriteClientStatus(serviceClientId, (UnifiedSignatureServiceClientStatus)ConstantPool.ReadInt32(3724), (UnifiedSignatureServiceClientState)ConstantPool.ReadInt32(3728), "", (UnifiedSignatureServiceOperationStatus)ConstantPool.ReadInt32(3732));
				// The result comes from the client row itself through Token83, not from a
				// constant. Write one success status row before returning.
				return Token83.CallInstance(serviceClient);
			}
			catch (Exception ex)
			{
				// Every failure path, including the explicit throws above, ends here. The caller
				// gets the bool from ConstantPool entry 3736 and never sees an exception.
				ExceptionLogger.CallInstance(InstanceHolder0142.Call(), ex, StringPool.GetString(33107));
				return ConstantPool.ReadInt32(3736) != 0;
			}
		}

		/// <summary>
		/// The defaults let a caller pass only the client id. Each enum is stored as text through
		/// ToString, so UnifiedSignatureServiceClientStatus.Unknown is stored as the string
		/// "Unknown".
		/// </summary>
		internal static void WriteClientStatus(Guid serviceClientId, UnifiedSignatureServiceClientStatus clientStatus = UnifiedSignatureServiceClientStatus.Unknown, UnifiedSignatureServiceClientState clientState = UnifiedSignatureServiceClientState.None, string message = "", UnifiedSignatureServiceOperationStatus operationStatus = UnifiedSignatureServiceOperationStatus.Info)
		{
			try
			{
				UnifiedEMailSignatureContext unifiedEMailSignatureContext = InstanceHolder127.Call();
				try
				{
					UnifiedSignatureServiceOperationStatusMessage unifiedSignatureServiceOperationStatusMessage = InstanceHolder048.Call();
					// The client id is wrapped in a nullable Guid before it is set on the message.
					Token09.CallInstance(unifiedSignatureServiceOperationStatusMessage, new Guid?(serviceClientId));
					InstanceHolder070.CallInstance(unifiedSignatureServiceOperationStatusMessage, clientStatus.ToString());
					Token104.CallInstance(unifiedSignatureServiceOperationStatusMessage, clientState.ToString());
					InstanceHolder1022.CallInstance(unifiedSignatureServiceOperationStatusMessage, message);
					InstanceHolder0122.CallInstance(unifiedSignatureServiceOperationStatusMessage, operationStatus.ToString());
					// The message is added to the set returned by SingletonHolder56 on the
					// context. InstanceHolder053 is then called on Token02's result, and
					// DualHolder32 on the context, in that order, before the context is released.
					SingletonHolder48.CallInstance(SingletonHolder56.CallInstance(unifiedEMailSignatureContext), unifiedSignatureServiceOperationStatusMessage);
					InstanceHolder053.CallInstance(Token02.CallInstance(unifiedEMailSignatureContext));
					DualHolder32.CallInstance(unifiedEMailSignatureContext);
				}
				finally
				{
					if (unifiedEMailSignatureContext != null)
					{
						InstanceHolder080.CallInstance(unifiedEMailSignatureContext);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, so a failed status write never interrupts
				// CheckServiceClientAccess.
				ExceptionLogger.CallInstance(InstanceHolder0142.Call(), ex, StringPool.GetString(33680));
			}
		}

		/// <summary>
		/// Builds one data source provider for the chosen type and asks it, group by group, whether
		/// userName matches. The first match ends the loop.
		/// </summary>
		internal static bool HasMatchingSignatureGroup(EMailSignature eMailSignature, string userName, DataSourceProviderType dataSourceProviderType = DataSourceProviderType.ActiveDirectory)
		{
			// This entry message is sent to Token94 before validation, so it is emitted even for
			// input that is about to be rejected.
			Token94.CallInstance(InstanceHolder0142.Call(), InstanceHolder063.Call(StringPool.GetString(33717), StringPool.GetString(23227), InstanceHolder041.CallInstance(eMailSignature), InstanceHolder004.CallInstance(eMailSignature)), (EventSeverity)ConstantPool.ReadInt32(3740));
			try
			{
				if (!InstanceHolder064.Call(eMailSignature))
				{
					throw InstanceHolder122.Call();
				}
				if (InstanceHolder054.Call(userName))
				{
					throw SharedHolder57.Call(StringPool.GetString(20946));
				}
				// Besides DataSourceProviderType.None, one more value is rejected: the one equal
				// to ConstantPool entry 3744.
				if (dataSourceProviderType == DataSourceProviderType.None || (int)dataSourceProviderType == ConstantPool.ReadInt32(3744))
				{
					throw SharedHolder57.Call(StringPool.GetString(23377));
				}
				Token94.CallInstance(InstanceHolder0142.Call(), InstanceHolder063.Call(StringPool.GetString(33885), StringPool.GetString(23227), InstanceHolder041.CallInstance(eMailSignature), InstanceHolder004.CallInstance(eMailSignature)), (EventSeverity)ConstantPool.ReadInt32(3748));
				// InstanceHolder1062 is invoked on ClientSource.Call() before any provider
				// settings are read from it.
				InstanceHolder1062.CallInstance(ClientSource.Call());
				IDataSourceProvider dataSourceProvider;
				// Case labels are offsets from ConstantPool entry 3752. If that entry were k, type
				// k+1 would select case 1. Cases come in pairs four apart: 0/4, 1/5 and 2/6.
				switch ((int)dataSourceProviderType - ConstantPool.ReadInt32(3752))
				{
				case 0:
				case 4:
					dataSourceProvider = SharedHolder71.Call(Token15.CallInstance(ClientSource.Call()), InstanceHolder0892.CallInstance(ClientSource.Call()), SingletonHolder22.CallInstance(ClientSource.Call()), SqlSourceSiteFilter.CallInstance(ClientSource.Call()), Token35.CallInstance(ClientSource.Call()), Token08.CallInstance(ClientSource.Call()), null);
					break;
				case 1:
				case 5:
					dataSourceProvider = Token108.Call(InstanceHolder090.CallInstance(ClientSource.Call()), SingletonHolder01.CallInstance(ClientSource.Call()), SingletonHolder05.CallInstance(ClientSource.Call()), Token96.CallInstance(ClientSource.Call()), InstanceHolder104.CallInstance(ClientSource.Call()), null);
					break;
				case 2:
				case 6:
					dataSourceProvider = Token43.Call(ConstantPool.ReadInt32(3756) != 0, null);
					break;
				default:
					// Unlike GetPlaceholderValues and LoadEMailSignature, an unmatched type does
					// not throw here. It falls back to the same Token108 provider as cases 1 and
					// 5.
					dataSourceProvider = Token108.Call(InstanceHolder090.CallInstance(ClientSource.Call()), SingletonHolder01.CallInstance(ClientSource.Call()), SingletonHolder05.CallInstance(ClientSource.Call()), Token96.CallInstance(ClientSource.Call()), InstanceHolder104.CallInstance(ClientSource.Call()), null);
					break;
				}
				// SingletonHolder15 is applied to the provider with Token21 and UserListSortOrder
				// values before any group is tested.
				SingletonHolder15.CallInstance(dataSourceProvider, Token21.CallInstance(ClientSource.Call()), UserListSortOrder.CallInstance(ClientSource.Call()));
				// List<T>.Enumerator is a struct, so it is passed by ref to Token125 and
				// InstanceHolder0112. Without ref, each call would advance a copy and the loop
				// would never move forward.
				List<EMailSignatureGroup>.Enumerator enumerator = InstanceHolder003.CallInstance(InstanceHolder0102.CallInstance(eMailSignature));
				try
				{
					while (Token125.Call(ref enumerator))
					{
						EMailSignatureGroup current = InstanceHolder0112.Call(ref enumerator);
						// Each group is tested through InstanceHolder0652 with userName and the
						// group's InstanceHolder008 value. The return inside try still runs the
						// finally, so the enumerator is disposed on an early match.
						if (InstanceHolder0652.CallInstance(dataSourceProvider, userName, InstanceHolder008.CallInstance(current)))
						{
							return ConstantPool.ReadInt32(3760) != 0;
						}
					}
				}
				finally
				{
					enumerator.Dispose();
				}
				// Reached only when no group matched, including when the group list is empty.
				return ConstantPool.ReadInt32(3764) != 0;
			}
			catch (Exception ex)
			{
				ExceptionLogger.CallInstance(InstanceHolder0142.Call(), ex, StringPool.GetString(23227));
				// Validation failures and provider errors end here and yield the bool from
				// ConstantPool entry 3768, not an exception.
				return ConstantPool.ReadInt32(3768) != 0;
			}
		}

		/// <summary>
		/// Returns the placeholder dictionary for userName, or null after any error, so callers
		/// must handle null.
		/// </summary>
		internal static Dictionary<string, PlaceHolderPreloadedValue> GetPlaceholderValues(string userName, DataSourceProviderType dataSourceProviderType)
		{
			try
			{
				InstanceHolder1062.CallInstance(ClientSource.Call());
				if (InstanceHolder054.Call(userName))
				{
					throw SharedHolder57.Call(StringPool.GetString(20946));
				}
				PlaceHolderModifer placeHolderModifer;
				// Same pairing as HasMatchingSignatureGroup (0/4, 1/5, 2/6) but relative to
				// ConstantPool entry 3772. Each case pairs its provider with a different mapping
				// from ClientSource through InstanceHolder0592.
				switch ((int)dataSourceProviderType - ConstantPool.ReadInt32(3772))
				{
				case 0:
				case 4:
				{
					DatabaseDataSourceProvider dataSourceProvider = SharedHolder71.Call(Token15.CallInstance(ClientSource.Call()), InstanceHolder0892.CallInstance(ClientSource.Call()), SingletonHolder22.CallInstance(ClientSource.Call()), SqlSourceSiteFilter.CallInstance(ClientSource.Call()), Token35.CallInstance(ClientSource.Call()), Token08.CallInstance(ClientSource.Call()), null);
					placeHolderModifer = Token07.Call();
					InstanceHolder0592.CallInstance(placeHolderModifer, SingletonHolder13.CallInstance(ClientSource.Call()));
					InstanceHolder0152.CallInstance(placeHolderModifer, dataSourceProvider);
					break;
				}
				case 1:
				case 5:
				{
					ActiveDirectoryDataSourceProvider dataSourceProvider2 = Token108.Call(InstanceHolder090.CallInstance(ClientSource.Call()), SingletonHolder01.CallInstance(ClientSource.Call()), SingletonHolder05.CallInstance(ClientSource.Call()), Token96.CallInstance(ClientSource.Call()), InstanceHolder104.CallInstance(ClientSource.Call()), null);
					placeHolderModifer = Token07.Call();
					InstanceHolder0592.CallInstance(placeHolderModifer, Token64.CallInstance(ClientSource.Call()));
					InstanceHolder0152.CallInstance(placeHolderModifer, dataSourceProvider2);
					break;
				}
				case 2:
				case 6:
				{
					MicrosoftOnlineDataSourceProvider dataSourceProvider3 = Token43.Call(ConstantPool.ReadInt32(3776) != 0, null);
					placeHolderModifer = Token07.Call();
					InstanceHolder0592.CallInstance(placeHolderModifer, InstanceHolder114.CallInstance(ClientSource.Call()));
					InstanceHolder0152.CallInstance(placeHolderModifer, dataSourceProvider3);
					break;
				}
				default:
					// Any other type throws here instead of falling back to a default provider.
					throw SharedHolder57.Call(StringPool.GetString(34041));
				}
				if (placeHolderModifer == null)
				{
					throw SharedHolder57.Call(StringPool.GetString(34041));
				}
				// Token88 receives the same Token21 and UserListSortOrder settings that
				// HasMatchingSignatureGroup applies, before the values are resolved for userName.
				Token88.CallInstance(placeHolderModifer, Token21.CallInstance(ClientSource.Call()), UserListSortOrder.CallInstance(ClientSource.Call()));
				return Token40.CallInstance(placeHolderModifer, userName);
			}
			catch (Exception ex)
			{
				ExceptionLogger.CallInstance(InstanceHolder0142.Call(), ex, StringPool.GetString(21045));
				return null;
			}
		}

		/// <summary>
		/// Loads one signature with its language and files, resolves its placeholders for userName,
		/// and returns the signature after SingletonHolder95 has been applied with the result.
		/// Returns null on any failure.
		/// </summary>
		internal static EMailSignature LoadEMailSignature(Guid eMailSignatureId, string userName, DataSourceProviderType dataSourceProviderType, Dictionary<string, string> customValues = null)
		{
			try
			{
				InstanceHolder1062.CallInstance(ClientSource.Call());
				if (InstanceHolder0482.Call(eMailSignatureId, Guid.Empty))
				{
					throw SharedHolder57.Call(StringPool.GetString(15360));
				}
				if (InstanceHolder054.Call(userName))
				{
					throw SharedHolder57.Call(StringPool.GetString(20946));
				}
				UnifiedEMailSignatureContext unifiedEMailSignatureContext = InstanceHolder127.Call();
				try
				{
					DbSet<EMailSignature> dbSetEMailSignature = SingletonHolder30.CallInstance(unifiedEMailSignatureContext);
					EMailSignature eMailSignature;
					EMailSignatureFile eMailSignatureFile;
					IQueryable<EMailSignature> queryable = Queryable.Where<EMailSignature>(dbSetEMailSignature, signature => signature.EMailSignatureItemId == eMailSignatureId);
					IQueryable<EMailSignature> queryable2 = QueryableExtensions.Include<EMailSignature, EMailSignatureLanguage>(queryable, signature => signature.EMailSignatureLanguage);
					// The two Include calls load EMailSignatureLanguage and EMailSignatureFiles in
					// the same query. FileCollectionAccessor below can then read the files while
					// the context is still open.
					eMailSignature = Queryable.FirstOrDefault<EMailSignature>(QueryableExtensions.Include<EMailSignature, List<EMailSignatureFile>>(queryable2, signature => signature.EMailSignatureFiles));
					if (eMailSignature == null)
					{
						throw SharedHolder57.Call(Token87.Call(StringPool.GetString(34173), StringPool.GetString(34343), eMailSignatureId));
					}
					// Only the first file whose SingletonHolder47 value equals ConstantPool entry
					// 5324 is used. Other files on the signature are ignored.
					eMailSignatureFile = Enumerable.FirstOrDefault<EMailSignatureFile>(FileCollectionAccessor.CallInstance(eMailSignature), file => (int)SingletonHolder47.CallInstance(file) == ConstantPool.ReadInt32(5324));
					if (eMailSignatureFile == null)
					{
						throw SharedHolder57.Call(Token87.Call(StringPool.GetString(34173), StringPool.GetString(34343), eMailSignatureId));
					}
					// The string returned by GetSignatureFileText, stored in filePath, is what
					// Token101 later resolves placeholders in. A null or empty result is rejected
					// just below.
					string filePath = SignatureFileManager.Instance.GetSignatureFileText(eMailSignatureFile);
					if (InstanceHolder054.Call(filePath))
					{
						throw SharedHolder57.Call(Token87.Call(StringPool.GetString(34408), StringPool.GetString(34343), eMailSignatureId));
					}
					PlaceHolderModifer placeHolderModifer;
					// Offsets from ConstantPool entry 3808. Only cases 0–2 build directory-backed
					// providers here. Cases 3–6 all use the customValues dictionary, unlike the
					// other methods where 4–6 map to providers.
					switch ((int)dataSourceProviderType - ConstantPool.ReadInt32(3808))
					{
					case 0:
					{
						DatabaseDataSourceProvider dataSourceProvider = SharedHolder71.Call(Token15.CallInstance(ClientSource.Call()), InstanceHolder0892.CallInstance(ClientSource.Call()), SingletonHolder22.CallInstance(ClientSource.Call()), SqlSourceSiteFilter.CallInstance(ClientSource.Call()), Token35.CallInstance(ClientSource.Call()), Token08.CallInstance(ClientSource.Call()), null);
						placeHolderModifer = Token07.Call();
						InstanceHolder0592.CallInstance(placeHolderModifer, SingletonHolder13.CallInstance(ClientSource.Call()));
						InstanceHolder0152.CallInstance(placeHolderModifer, dataSourceProvider);
						break;
					}
					case 1:
					{
						ActiveDirectoryDataSourceProvider dataSourceProvider2 = Token108.Call(InstanceHolder090.CallInstance(ClientSource.Call()), SingletonHolder01.CallInstance(ClientSource.Call()), SingletonHolder05.CallInstance(ClientSource.Call()), Token96.CallInstance(ClientSource.Call()), InstanceHolder104.CallInstance(ClientSource.Call()), null);
						placeHolderModifer = Token07.Call();
						InstanceHolder0592.CallInstance(placeHolderModifer, Token64.CallInstance(ClientSource.Call()));
						InstanceHolder0152.CallInstance(placeHolderModifer, dataSourceProvider2);
						break;
					}
					case 2:
					{
						MicrosoftOnlineDataSourceProvider dataSourceProvider3 = Token43.Call(ConstantPool.ReadInt32(3812) != 0, null);
						placeHolderModifer = Token07.Call();
						InstanceHolder0592.CallInstance(placeHolderModifer, InstanceHolder114.CallInstance(ClientSource.Call()));
						InstanceHolder0152.CallInstance(placeHolderModifer, dataSourceProvider3);
						break;
					}
					case 3:
					case 4:
					case 5:
					case 6:
					{
						// Custom cases need at least one entry. Both a null dictionary and an
						// empty one raise the SharedHolder98 error built with userName.
						if (customValues == null || !Enumerable.Any<KeyValuePair<string, string>>(customValues))
						{
							throw SharedHolder98.Call(InstanceHolder051.Call(StringPool.GetString(34620), userName));
						}
						CustomDictionaryDataSourceProvider dataSourceProvider4 = Token58.Call(customValues);
						placeHolderModifer = Token07.Call();
						// The first non-null mapping wins, in this order: DictionaryMappingReader,
						// Token64, SingletonHolder13, InstanceHolder114. If all four are null, no
						// mapping is set before the provider is attached.
						if (DictionaryMappingReader.CallInstance(ClientSource.Call()) != null)
						{
							InstanceHolder0592.CallInstance(placeHolderModifer, DictionaryMappingReader.CallInstance(ClientSource.Call()));
						}
						else if (Token64.CallInstance(ClientSource.Call()) != null)
						{
							InstanceHolder0592.CallInstance(placeHolderModifer, Token64.CallInstance(ClientSource.Call()));
						}
						else if (SingletonHolder13.CallInstance(ClientSource.Call()) != null)
						{
							InstanceHolder0592.CallInstance(placeHolderModifer, SingletonHolder13.CallInstance(ClientSource.Call()));
						}
						else if (InstanceHolder114.CallInstance(ClientSource.Call()) != null)
						{
							InstanceHolder0592.CallInstance(placeHolderModifer, InstanceHolder114.CallInstance(ClientSource.Call()));
						}
						InstanceHolder0152.CallInstance(placeHolderModifer, dataSourceProvider4);
						break;
					}
					default:
						throw SharedHolder57.Call(StringPool.GetString(34041));
					}
					if (placeHolderModifer == null)
					{
						throw SharedHolder57.Call(StringPool.GetString(34041));
					}
					Token88.CallInstance(placeHolderModifer, Token21.CallInstance(ClientSource.Call()), UserListSortOrder.CallInstance(ClientSource.Call()));
					// Token101 takes userName and the file text. Its result, existingFileName, is
					// applied to the loaded signature by SingletonHolder95 and is not written back
					// through the context.
					string existingFileName = Token101.CallInstance(placeHolderModifer, userName, filePath);
					SingletonHolder95.CallInstance(eMailSignature, existingFileName);
					return eMailSignature;
				}
				finally
				{
					if (unifiedEMailSignatureContext != null)
					{
						InstanceHolder080.CallInstance(unifiedEMailSignatureContext);
					}
				}
			}
			catch (Exception ex)
			{
				ExceptionLogger.CallInstance(InstanceHolder0142.Call(), ex, StringPool.GetString(34343));
				return null;
			}
		}

		/// <summary>
		/// Materializes the language set between two messages, then calls MoveSignatureFolders
		/// after the context has been released.
		/// </summary>
		internal static void LogSignatureLanguages()
		{
			try
			{
				UnifiedEMailSignatureContext unifiedEMailSignatureContext = InstanceHolder127.Call();
				try
				{
					Token94.CallInstance(InstanceHolder0142.Call(), InstanceHolder051.Call(StringPool.GetString(34675), StringPool.GetString(25301)), (EventSeverity)ConstantPool.ReadInt32(3816));
					// ToList forces the language query to run while the context is open. A
					// database error here skips the second message and the folder move.
					List<EMailSignatureLanguage> list = Enumerable.ToList<EMailSignatureLanguage>(SingletonHolder24.CallInstance(unifiedEMailSignatureContext));
					Token94.CallInstance(InstanceHolder0142.Call(), InstanceHolder051.Call(StringPool.GetString(34756), StringPool.GetString(25301)), (EventSeverity)ConstantPool.ReadInt32(3820));
				}
				finally
				{
					if (unifiedEMailSignatureContext != null)
					{
						InstanceHolder080.CallInstance(unifiedEMailSignatureContext);
					}
				}
				// Runs outside the context's try/finally, so it only starts after the context has
				// been released. Its exceptions go to the same catch.
				SignatureFileManager.Instance.MoveSignatureFolders();
			}
			catch (Exception ex)
			{
				ExceptionLogger.CallInstance(InstanceHolder0142.Call(), ex, StringPool.GetString(25301));
			}
		}

		internal static bool IsServiceHealthy()
		{
			try
			{
				// The result depends only on ConstantPool entry 3824. No service state is
				// inspected, so the catch only covers a failure of that read.
				return ConstantPool.ReadInt32(3824) != 0;
			}
			catch (Exception ex)
			{
				ExceptionLogger.CallInstance(InstanceHolder0142.Call(), ex, StringPool.GetString(25278));
				return ConstantPool.ReadInt32(3828) != 0;
			}
		}
	}
}

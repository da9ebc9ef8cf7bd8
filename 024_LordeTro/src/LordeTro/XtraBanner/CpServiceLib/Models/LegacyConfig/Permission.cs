namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
	/// <summary>
	/// Permission Enum: with fixed permissions that admin can give to a user
	/// </summary>
	public enum Permission
	{
		/// <summary>
		/// Stored numbers follow member order; append new permissions at the end only.
		/// </summary>
		Connect,
		ShowRulesList,
		AddRule,
		ModifyRule,
		DeleteRule,
		ShowConnections,
		SetLicense,
        ShowGlobalConfig,
        ModifyGlobalConfig,
        ModifyPermissions,
		AgentOperations
	}
}

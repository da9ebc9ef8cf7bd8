<%@ Application Language="C#" Inherits="LordeTro.UnifiedSignature.Portal.Global" %>

<%@ Application Codebehind="Global.asax.cs" Inherits="VALREVEX.MvcApplication" Language="C#" %>

<%@ WebHandler Language="C#" CodeBehind="ImageFramework.ashx.cs" Class="VALREVEX.Handler.ImageFramework" %>

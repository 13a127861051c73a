<%@ WebHandler Language="C#" CodeBehind="BarcodeGenerator.ashx.cs" Class="VALREVEX.Handler.BarcodeGenerator" %>

<%@ WebService Language="C#" CodeBehind="ServiceDemo.asmx.cs" Class="WebServiceDemo.ServiceDemo" %>

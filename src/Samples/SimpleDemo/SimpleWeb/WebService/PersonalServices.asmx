<%@ WebService Language="C#" CodeBehind="PersonalServices.asmx.cs" Class="WebService.PersonalServices" %>

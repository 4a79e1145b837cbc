<%-- Stand-in for the company's PELROTRAService.asmx; the class is compiled into bin/PELROTRAService.exe. --%>
<%@ WebService Language="C#" Class="PELROTRAService, PELROTRAService" %>

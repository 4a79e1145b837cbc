<%-- Stand-in for the SMS gateway's Sms_services.asmx; the class is compiled into bin/PELROTRAService.exe. --%>
<%@ WebService Language="C#" Class="Sms_services, PELROTRAService" %>

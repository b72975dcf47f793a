<%@ Application Inherits="FenleTix.MvcApplication" Language="C#" %>

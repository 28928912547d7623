<%@ Application Language="C#" Inherits="Angular1.Global" %>

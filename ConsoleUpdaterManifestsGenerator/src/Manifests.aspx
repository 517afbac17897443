<%@ Page Language="C#" Inherits="Caltavex.ConsoleUpdaterManifestsGenerator" %>

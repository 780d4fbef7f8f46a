using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Allgemeine Informationen über eine Assembly werden über die folgenden 
// Attribute gesteuert. Ändern Sie diese Attributwerte, um die Informationen zu ändern,
// die einer Assembly zugeordnet sind.
[assembly: AssemblyTitle("OEMCustomizations")]
[assembly: AssemblyDescription("OEMCustomizations for Example Vendor development systems.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Example Vendor Ltd")]
[assembly: AssemblyProduct("ELREVIA")]
[assembly: AssemblyCopyright("Copyright © Example Vendor Ltd")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// Durch Festlegen von ComVisible auf "false" werden die Typen in dieser Assembly unsichtbar 
// für COM-Komponenten. Wenn Sie auf einen Typ in dieser Assembly von 
// COM aus zugreifen müssen, legen Sie das ComVisible-Attribut für diesen Typ auf "true" fest.
[assembly: ComVisible(false)]

// Die folgende GUID bestimmt die ID der Typelib, wenn dieses Projekt für COM verfügbar gemacht wird.
[assembly: Guid("44e00123-dfe0-4bf2-9cb6-0d7135dfab39")]

// Versionsinformationen für eine Assembly bestehen aus den folgenden vier Werten:
//
//      Hauptversion
//      UnterVersion
//      Buildnummer
//      Revision
//
[assembly: AssemblyVersion(Versions.CurrentVersion)]
[assembly: AssemblyFileVersion(Versions.CurrentVersion)]

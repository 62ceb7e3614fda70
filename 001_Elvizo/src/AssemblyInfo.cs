using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyCompany("IXNEDEX")]
[assembly: AssemblyProduct("MarketData Management")]
[assembly: AssemblyCopyright("MarketData Management")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyTitle("ProcessFlow Publisher Application")]
[assembly: AssemblyDescription("Smart Rule based Marketdata Platform")]
[assembly: ComVisible(false)]
[assembly: Guid("588DCD20-0002-474b-9F5D-CE57E4892C22")]
[assembly: CLSCompliant(true)]

// Stand-in for the wind-load library "solveria-revit-anchor-<version>.dll" that App.OnStartup
// loads beside the add-in. The real library can't be had here; this assembly is empty on purpose.

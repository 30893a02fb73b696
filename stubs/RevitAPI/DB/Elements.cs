// Stand-in for Revit 2024's API (Autodesk.Revit.DB elements: views, levels, locations, annotation): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewType { Undefined = 0, FloorPlan = 1, CeilingPlan = 2, Elevation = 3, ThreeD = 4, Schedule = 5, DrawingSheet = 6, ProjectBrowser = 7, Report = 8, DraftingView = 10, Legend = 11, SystemBrowser = 12, EngineeringPlan = 115, AreaPlan = 116, Section = 117, Detail = 118, CostReport = 119, LoadsReport = 120, PresureLossReport = 121, ColumnSchedule = 122, PanelSchedule = 123, Walkthrough = 124, Rendering = 125, SystemsAnalysisReport = 126, Internal = 214 }

    public partial class View : Element
    {
        internal ViewType viewType;
        internal int scale = 100;
        protected internal View(Document document, ViewType viewType) : base(document) { this.viewType = viewType; category = BuiltInCategory.OST_Views; }
        public ViewType ViewType => viewType;
        public bool IsTemplate { get; internal set; }
        public int Scale { get => scale; set { Changing(); scale = value; } }
        public Level GenLevel => Document.GetElement(levelId) as Level;
    }

    public partial class Level : Element
    {
        internal double elevation;
        internal Level(Document document) : base(document) { category = BuiltInCategory.OST_Levels; }
        public double Elevation { get => elevation; set { Changing(); elevation = value; } }
        public double ProjectElevation => elevation;
        public static Level Create(Document document, double elevation)
        {
            var l = new Level(document) { elevation = elevation };
            l.name = "Level " + (new FilteredElementCollector(document).OfClass(typeof(Level)).GetElementCount() + 1);
            return (Level)document.AddElement(l);
        }
    }
}

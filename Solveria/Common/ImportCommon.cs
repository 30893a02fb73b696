/*
 * Converts stored integer codes into Revit ForgeTypeId values for parameter groups, spec types and
 * display units, and writes property-set values onto an element's parameters inside a single
 * transaction. The three static lookups have no side effects. The group lookup returns null when
 * nothing matches, while the spec and unit lookups throw ArgumentException. ImportPsetProperties
 * walks every property of every set. When a parameter is missing, it creates the definition
 * through a lazily built ParameterImporter, then passes each value to SetParamValue, which
 * converts the text according to the parameter's storage type. The instance owns that importer and
 * releases it in Dispose, so callers dispose the object once importing is finished.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using System.ComponentModel;
using MelroBex;
using MelroBex.UserData;
using System.Globalization;
using Autodesk.Revit.DB.IFC;
using System.Data.Common;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Solveria.Common
{
    /// <summary>
    /// Holds only two pieces of state, the application handle and a cached importer. One instance
    /// can therefore run several ImportPsetProperties calls in a row, and all of them reuse the
    /// same importer. IDisposable is implemented because the instance may end up owning that
    /// importer, which has its own Dispose.
    /// </summary>
    public class ImportCommon : IDisposable
    {
        /// <summary>
        /// Backing field for the cached importer. It stays null until ImportPsetProperties first
        /// has to add a missing definition, so an import where every parameter already exists never
        /// creates one. Dispose tests this field rather than the property, so reading the property
        /// there cannot create an importer just to dispose it.
        /// </summary>
        private ParameterImporter paramImporter;
        /// <summary>
        /// Assigned once by the constructor and otherwise only read when the importer is first
        /// built. The importer is therefore created with whatever application handle this instance
        /// was given.
        /// </summary>
        UIApplication uiApp = null;
        /// <summary>
        /// Every use inside the class goes through this accessor, which creates the importer on
        /// demand. Code that needs the importer must call the property, not the field, or it may
        /// see null.
        /// </summary>
        private ParameterImporter ParameterImporter
        {
            get
            {
                // First read builds the importer from the stored application and a null second
                // argument. The result is cached, so every later read returns the same instance
                // until the object is disposed.
                if (paramImporter == null)
                    paramImporter = new ParameterImporter(uiApp, null);
                return paramImporter;
            }
        }

        /// <summary>
        /// Turns a stored group code into a GroupTypeId. The number must follow
        /// BuiltInParameterGroupAux's own numbering, because it is reinterpreted as that enum
        /// rather than looked up by name. Each line is an equality test and the first match
        /// returns. A code that matches no line yields null instead of an exception, unlike
        /// GetForgeParameter and GetForgeUnits, so callers must check for null before passing the
        /// result to any API.
        /// </summary>
        public static ForgeTypeId GetForgeGroup(long groupTypeInt)
        {
            // The explicit cast to int runs in an unchecked context unless checking is switched
            // on, so only the low 32 bits of the long survive. Casting to an enum never fails,
            // even when no member has that value. That is why an unknown code flows down through
            // every comparison and ends at the final null return rather than failing here.
            BuiltInParameterGroupAux parametergroup = (BuiltInParameterGroupAux)(int)groupTypeInt;
            // Each enum member is tested against exactly one GroupTypeId property. If two members
            // of the enum ever shared a numeric value, the earlier test in this list would decide
            // the result, so reordering lines is only neutral while the values stay distinct.
            if (parametergroup == BuiltInParameterGroupAux.PG_WALL_CROSS_SECTION) return GroupTypeId.WallCrossSectionDefinition;
            if (parametergroup == BuiltInParameterGroupAux.PG_ADSK_MODEL_PROPERTIES) return GroupTypeId.AdskModelProperties;
            if (parametergroup == BuiltInParameterGroupAux.PG_ALTERNATE_UNITS) return GroupTypeId.AlternateUnits;
            if (parametergroup == BuiltInParameterGroupAux.PG_ANALYSIS_RESULTS) return GroupTypeId.AnalysisResults;
            if (parametergroup == BuiltInParameterGroupAux.PG_ANALYTICAL_ALIGNMENT) return GroupTypeId.AnalyticalAlignment;
            if (parametergroup == BuiltInParameterGroupAux.PG_ANALYTICAL_MODEL) return GroupTypeId.AnalyticalModel;
            if (parametergroup == BuiltInParameterGroupAux.PG_ANALYTICAL_PROPERTIES) return GroupTypeId.AnalyticalProperties;
            if (parametergroup == BuiltInParameterGroupAux.PG_AREA) return GroupTypeId.Area;
            if (parametergroup == BuiltInParameterGroupAux.PG_CONCEPTUAL_ENERGY_DATA) return GroupTypeId.ConceptualEnergyData;
            if (parametergroup == BuiltInParameterGroupAux.PG_CONCEPTUAL_ENERGY_DATA_BUILDING_SERVICES) return GroupTypeId.ConceptualEnergyDataBuildingServices;
            if (parametergroup == BuiltInParameterGroupAux.PG_CONSTRAINTS) return GroupTypeId.Constraints;
            if (parametergroup == BuiltInParameterGroupAux.PG_CONSTRUCTION) return GroupTypeId.Construction;
            // These names keep the enum's word split, such as Continuousrail, in their GroupTypeId
            // counterparts, so a search for one spelling finds its partner on the same line.
            if (parametergroup == BuiltInParameterGroupAux.PG_CONTINUOUSRAIL_BEGIN_BOTTOM_EXTENSION) return GroupTypeId.ContinuousrailBeginBottomExtension;
            if (parametergroup == BuiltInParameterGroupAux.PG_CONTINUOUSRAIL_END_TOP_EXTENSION) return GroupTypeId.ContinuousrailEndTopExtension;
            if (parametergroup == BuiltInParameterGroupAux.PG_COUPLER_ARRAY) return GroupTypeId.CouplerArray;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_GRID) return GroupTypeId.CurtainGrid;
            // A numbered enum suffix such as _1 or _2 corresponds to an n1 or n2 suffix on the
            // GroupTypeId property, for example PG_CURTAIN_GRID_1 to CurtainGridn1.
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_GRID_1) return GroupTypeId.CurtainGridn1;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_GRID_2) return GroupTypeId.CurtainGridn2;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_GRID_HORIZ) return GroupTypeId.CurtainGridHoriz;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_GRID_U) return GroupTypeId.CurtainGridU;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_GRID_V) return GroupTypeId.CurtainGridV;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_GRID_VERT) return GroupTypeId.CurtainGridVert;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_MULLION_1) return GroupTypeId.CurtainMullionn1;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_MULLION_2) return GroupTypeId.CurtainMullionn2;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_MULLION_HORIZ) return GroupTypeId.CurtainMullionHoriz;
            if (parametergroup == BuiltInParameterGroupAux.PG_CURTAIN_MULLION_VERT) return GroupTypeId.CurtainMullionVert;
            if (parametergroup == BuiltInParameterGroupAux.PG_DATA) return GroupTypeId.Data;
            if (parametergroup == BuiltInParameterGroupAux.PG_DISPLAY) return GroupTypeId.Display;
            if (parametergroup == BuiltInParameterGroupAux.PG_DIVISION_GEOMETRY) return GroupTypeId.DivisionGeometry;
            if (parametergroup == BuiltInParameterGroupAux.PG_ELECTRICAL) return GroupTypeId.Electrical;
            if (parametergroup == BuiltInParameterGroupAux.PG_ELECTRICAL_ANALYSIS) return GroupTypeId.ElectricalAnalysis;
            if (parametergroup == BuiltInParameterGroupAux.PG_ELECTRICAL_CIRCUITING) return GroupTypeId.ElectricalCircuiting;
            if (parametergroup == BuiltInParameterGroupAux.PG_ELECTRICAL_ENGINEERING) return GroupTypeId.ElectricalEngineering;
            if (parametergroup == BuiltInParameterGroupAux.PG_ELECTRICAL_LIGHTING) return GroupTypeId.ElectricalLighting;
            if (parametergroup == BuiltInParameterGroupAux.PG_ELECTRICAL_LOADS) return GroupTypeId.ElectricalLoads;
            if (parametergroup == BuiltInParameterGroupAux.PG_ENERGY_ANALYSIS) return GroupTypeId.EnergyAnalysis;
            if (parametergroup == BuiltInParameterGroupAux.PG_ENERGY_ANALYSIS_ADVANCED) return GroupTypeId.EnergyAnalysisAdvanced;
            if (parametergroup == BuiltInParameterGroupAux.PG_ENERGY_ANALYSIS_BLDG_CONS_MTL_THERMAL_PROPS) return GroupTypeId.EnergyAnalysisBldgConsMtlThermalProps;
            if (parametergroup == BuiltInParameterGroupAux.PG_ENERGY_ANALYSIS_BUILDING_DATA) return GroupTypeId.EnergyAnalysisBuildingData;
            if (parametergroup == BuiltInParameterGroupAux.PG_ENERGY_ANALYSIS_CONCEPTUAL_MODEL) return GroupTypeId.EnergyAnalysisConceptualModel;
            if (parametergroup == BuiltInParameterGroupAux.PG_ENERGY_ANALYSIS_DETAILED_AND_CONCEPTUAL_MODELS) return GroupTypeId.EnergyAnalysisDetailedAndConceptualModels;
            if (parametergroup == BuiltInParameterGroupAux.PG_ENERGY_ANALYSIS_DETAILED_MODEL) return GroupTypeId.EnergyAnalysisDetailedModel;
            if (parametergroup == BuiltInParameterGroupAux.PG_ENERGY_ANALYSIS_ROOM_SPACE_DATA) return GroupTypeId.EnergyAnalysisRoomSpaceData;
            if (parametergroup == BuiltInParameterGroupAux.PG_FABRICATION_PRODUCT_DATA) return GroupTypeId.FabricationProductData;
            if (parametergroup == BuiltInParameterGroupAux.PG_FIRE_PROTECTION) return GroupTypeId.FireProtection;
            if (parametergroup == BuiltInParameterGroupAux.PG_FITTING) return GroupTypeId.Fitting;
            if (parametergroup == BuiltInParameterGroupAux.PG_FLEXIBLE) return GroupTypeId.Flexible;
            if (parametergroup == BuiltInParameterGroupAux.PG_FORCES) return GroupTypeId.Forces;
            if (parametergroup == BuiltInParameterGroupAux.PG_GENERAL) return GroupTypeId.General;
            if (parametergroup == BuiltInParameterGroupAux.PG_GEOMETRY) return GroupTypeId.Geometry;
            if (parametergroup == BuiltInParameterGroupAux.PG_GEOMETRY_POSITIONING) return GroupTypeId.GeometryPositioning;
            if (parametergroup == BuiltInParameterGroupAux.PG_GEO_LOCATION) return GroupTypeId.GeoLocation;
            if (parametergroup == BuiltInParameterGroupAux.PG_GRAPHICS) return GroupTypeId.Graphics;
            if (parametergroup == BuiltInParameterGroupAux.PG_GREEN_BUILDING) return GroupTypeId.GreenBuilding;
            if (parametergroup == BuiltInParameterGroupAux.PG_IDENTITY_DATA) return GroupTypeId.IdentityData;
            if (parametergroup == BuiltInParameterGroupAux.PG_IFC) return GroupTypeId.Ifc;
            if (parametergroup == BuiltInParameterGroupAux.PG_INSULATION) return GroupTypeId.Insulation;
            if (parametergroup == BuiltInParameterGroupAux.PG_LENGTH) return GroupTypeId.Length;
            if (parametergroup == BuiltInParameterGroupAux.PG_LIGHT_PHOTOMETRICS) return GroupTypeId.LightPhotometrics;
            if (parametergroup == BuiltInParameterGroupAux.PG_LINING) return GroupTypeId.Lining;
            if (parametergroup == BuiltInParameterGroupAux.PG_MATERIALS) return GroupTypeId.Materials;
            if (parametergroup == BuiltInParameterGroupAux.PG_MECHANICAL) return GroupTypeId.Mechanical;
            if (parametergroup == BuiltInParameterGroupAux.PG_MECHANICAL_AIRFLOW) return GroupTypeId.MechanicalAirflow;
            if (parametergroup == BuiltInParameterGroupAux.PG_MECHANICAL_LOADS) return GroupTypeId.MechanicalLoads;
            if (parametergroup == BuiltInParameterGroupAux.PG_MOMENTS) return GroupTypeId.Moments;
            if (parametergroup == BuiltInParameterGroupAux.PG_NODES) return GroupTypeId.Nodes;
            if (parametergroup == BuiltInParameterGroupAux.PG_OVERALL_LEGEND) return GroupTypeId.OverallLegend;
            if (parametergroup == BuiltInParameterGroupAux.PG_PATTERN) return GroupTypeId.Pattern;
            if (parametergroup == BuiltInParameterGroupAux.PG_PATTERN_APPLICATION) return GroupTypeId.PatternApplication;
            if (parametergroup == BuiltInParameterGroupAux.PG_PHASING) return GroupTypeId.Phasing;
            if (parametergroup == BuiltInParameterGroupAux.PG_PLUMBING) return GroupTypeId.Plumbing;
            if (parametergroup == BuiltInParameterGroupAux.PG_PRIMARY_END) return GroupTypeId.PrimaryEnd;
            if (parametergroup == BuiltInParameterGroupAux.PG_PRIMARY_UNITS) return GroupTypeId.PrimaryUnits;
            if (parametergroup == BuiltInParameterGroupAux.PG_PROFILE) return GroupTypeId.Profile;
            if (parametergroup == BuiltInParameterGroupAux.PG_PROFILE_1) return GroupTypeId.Profilen1;
            if (parametergroup == BuiltInParameterGroupAux.PG_PROFILE_2) return GroupTypeId.Profilen2;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_FAMILY_HANDRAILS) return GroupTypeId.RailingSystemFamilyHandrails;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_FAMILY_SEGMENT_PATTERN) return GroupTypeId.RailingSystemFamilySegmentPattern;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_FAMILY_TOP_RAIL) return GroupTypeId.RailingSystemFamilyTopRail;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_SECONDARY_FAMILY_HANDRAILS) return GroupTypeId.RailingSystemSecondaryFamilyHandrails;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_SEGMENT_PATTERN_REMAINDER) return GroupTypeId.RailingSystemSegmentPatternRemainder;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_SEGMENT_PATTERN_REPEAT) return GroupTypeId.RailingSystemSegmentPatternRepeat;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_SEGMENT_POSTS) return GroupTypeId.RailingSystemSegmentPosts;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_SEGMENT_U_GRID) return GroupTypeId.RailingSystemSegmentUGrid;
            if (parametergroup == BuiltInParameterGroupAux.PG_RAILING_SYSTEM_SEGMENT_V_GRID) return GroupTypeId.RailingSystemSegmentVGrid;
            if (parametergroup == BuiltInParameterGroupAux.PG_REBAR_ARRAY) return GroupTypeId.RebarArray;
            if (parametergroup == BuiltInParameterGroupAux.PG_REBAR_SYSTEM_LAYERS) return GroupTypeId.RebarSystemLayers;
            if (parametergroup == BuiltInParameterGroupAux.PG_REFERENCE) return GroupTypeId.Reference;
            if (parametergroup == BuiltInParameterGroupAux.PG_RELEASES_MEMBER_FORCES) return GroupTypeId.ReleasesMemberForces;
            if (parametergroup == BuiltInParameterGroupAux.PG_ROTATION_ABOUT) return GroupTypeId.RotationAbout;
            if (parametergroup == BuiltInParameterGroupAux.PG_ROUTE_ANALYSIS) return GroupTypeId.RouteAnalysis;
            if (parametergroup == BuiltInParameterGroupAux.PG_SECONDARY_END) return GroupTypeId.SecondaryEnd;
            if (parametergroup == BuiltInParameterGroupAux.PG_SEGMENTS_FITTINGS) return GroupTypeId.SegmentsFittings;
            if (parametergroup == BuiltInParameterGroupAux.PG_SLAB_SHAPE_EDIT) return GroupTypeId.SlabShapeEdit;
            if (parametergroup == BuiltInParameterGroupAux.PG_SPLIT_PROFILE_DIMENSIONS) return GroupTypeId.SplitProfileDimensions;
            if (parametergroup == BuiltInParameterGroupAux.PG_STAIRS_CALCULATOR_RULES) return GroupTypeId.StairsCalculatorRules;
            if (parametergroup == BuiltInParameterGroupAux.PG_STAIRS_OPEN_END_CONNECTION) return GroupTypeId.StairsOpenEndConnection;
            if (parametergroup == BuiltInParameterGroupAux.PG_STAIRS_SUPPORTS) return GroupTypeId.StairsSupports;
            if (parametergroup == BuiltInParameterGroupAux.PG_STAIRS_TREADS_RISERS) return GroupTypeId.StairsTreadsRisers;
            if (parametergroup == BuiltInParameterGroupAux.PG_STAIRS_WINDERS) return GroupTypeId.StairsWinders;
            if (parametergroup == BuiltInParameterGroupAux.PG_STAIR_RISERS) return GroupTypeId.StairRisers;
            if (parametergroup == BuiltInParameterGroupAux.PG_STAIR_STRINGERS) return GroupTypeId.StairStringers;
            if (parametergroup == BuiltInParameterGroupAux.PG_STAIR_TREADS) return GroupTypeId.StairTreads;
            if (parametergroup == BuiltInParameterGroupAux.PG_STRUCTURAL) return GroupTypeId.Structural;
            if (parametergroup == BuiltInParameterGroupAux.PG_STRUCTURAL_ANALYSIS) return GroupTypeId.StructuralAnalysis;
            if (parametergroup == BuiltInParameterGroupAux.PG_STRUCTURAL_SECTION_GEOMETRY) return GroupTypeId.StructuralSectionGeometry;
            if (parametergroup == BuiltInParameterGroupAux.PG_SUPPORT) return GroupTypeId.Support;
            if (parametergroup == BuiltInParameterGroupAux.PG_SYSTEMTYPE_RISEDROP) return GroupTypeId.SystemtypeRisedrop;
            if (parametergroup == BuiltInParameterGroupAux.PG_TERMINATION) return GroupTypeId.Termination;
            if (parametergroup == BuiltInParameterGroupAux.PG_TEXT) return GroupTypeId.Text;
            if (parametergroup == BuiltInParameterGroupAux.PG_TITLE) return GroupTypeId.Title;
            if (parametergroup == BuiltInParameterGroupAux.PG_TRANSLATION_IN) return GroupTypeId.TranslationIn;
            if (parametergroup == BuiltInParameterGroupAux.PG_TRUSS_FAMILY_BOTTOM_CHORD) return GroupTypeId.TrussFamilyBottomChord;
            if (parametergroup == BuiltInParameterGroupAux.PG_TRUSS_FAMILY_DIAG_WEB) return GroupTypeId.TrussFamilyDiagWeb;
            if (parametergroup == BuiltInParameterGroupAux.PG_TRUSS_FAMILY_TOP_CHORD) return GroupTypeId.TrussFamilyTopChord;
            if (parametergroup == BuiltInParameterGroupAux.PG_TRUSS_FAMILY_VERT_WEB) return GroupTypeId.TrussFamilyVertWeb;
            if (parametergroup == BuiltInParameterGroupAux.PG_UNDERLAY) return GroupTypeId.Underlay;
            if (parametergroup == BuiltInParameterGroupAux.PG_VIEW_CAMERA) return GroupTypeId.ViewCamera;
            if (parametergroup == BuiltInParameterGroupAux.PG_VIEW_EXTENTS) return GroupTypeId.ViewExtents;
            if (parametergroup == BuiltInParameterGroupAux.PG_VISIBILITY) return GroupTypeId.Visibility;
            // Reached by any code that matched no test above, including values that are not enum
            // members at all. For example, a stored code outside the enum's range comes out as
            // null.
            return null;
        }

        /// <summary>
        /// Maps a stored data-type code to a spec id. The codes have gaps: 16, 17, 21 to 106 and
        /// other values match nothing and throw.
        /// </summary>
        public static ForgeTypeId GetForgeParameter(int parameter)
        {
            // Code 1 gives the plain text spec, the same spec ImportPsetProperties uses when it
            // creates definitions. For example, GetForgeParameter(1) returns
            // SpecTypeId.String.Text and GetForgeParameter(4) returns SpecTypeId.Length.
            if (parameter == 1) return SpecTypeId.String.Text;
            if (parameter == 2) return SpecTypeId.Int.Integer;
            if (parameter == 3) return SpecTypeId.Number;
            if (parameter == 4) return SpecTypeId.Length;
            if (parameter == 5) return SpecTypeId.Area;
            if (parameter == 6) return SpecTypeId.Volume;
            if (parameter == 7) return SpecTypeId.Angle;
            if (parameter == 8) return SpecTypeId.String.Url;
            // Codes whose spec is a reference, yes/no, integer or string kind return members of
            // the nested SpecTypeId classes, such as Reference.Material here and Boolean.YesNo at
            // 10. Measurable quantities come from SpecTypeId directly.
            if (parameter == 9) return SpecTypeId.Reference.Material;
            if (parameter == 10) return SpecTypeId.Boolean.YesNo;
            if (parameter == 11) return SpecTypeId.Force;
            if (parameter == 12) return SpecTypeId.LinearForce;
            if (parameter == 13) return SpecTypeId.AreaForce;
            if (parameter == 14) return SpecTypeId.Moment;
            if (parameter == 15) return SpecTypeId.Int.NumberOfPoles;
            // After 15 the handled codes resume at 18, and codes 18 to 20 again use nested
            // SpecTypeId classes, for a load classification reference, an image reference and
            // multi-line text.
            if (parameter == 18) return SpecTypeId.Reference.LoadClassification;
            if (parameter == 19) return SpecTypeId.Reference.Image;
            if (parameter == 20) return SpecTypeId.String.MultilineText;
            // From 107 the codes run consecutively up to 125. Then 126 through 133 match nothing,
            // so GetForgeParameter(112) returns HvacPressure, but GetForgeParameter(130) throws
            // with the message "Unknown parameter:130".
            if (parameter == 107) return SpecTypeId.HvacDensity;
            if (parameter == 108) return SpecTypeId.HvacEnergy;
            if (parameter == 109) return SpecTypeId.HvacFriction;
            if (parameter == 110) return SpecTypeId.HvacPower;
            if (parameter == 111) return SpecTypeId.HvacPowerDensity;
            if (parameter == 112) return SpecTypeId.HvacPressure;
            if (parameter == 113) return SpecTypeId.HvacTemperature;
            if (parameter == 114) return SpecTypeId.HvacVelocity;
            if (parameter == 115) return SpecTypeId.AirFlow;
            if (parameter == 116) return SpecTypeId.DuctSize;
            if (parameter == 117) return SpecTypeId.CrossSection;
            if (parameter == 118) return SpecTypeId.HeatGain;
            if (parameter == 119) return SpecTypeId.Current;
            if (parameter == 120) return SpecTypeId.ElectricalPotential;
            if (parameter == 121) return SpecTypeId.ElectricalFrequency;
            if (parameter == 122) return SpecTypeId.Illuminance;
            if (parameter == 123) return SpecTypeId.LuminousFlux;
            if (parameter == 124) return SpecTypeId.ElectricalPower;
            if (parameter == 125) return SpecTypeId.HvacRoughness;
            // The next run starts at 134 and is consecutive up to 148. Code 149 is absent, so it
            // falls through to the exception.
            if (parameter == 134) return SpecTypeId.ApparentPower;
            if (parameter == 135) return SpecTypeId.ElectricalPowerDensity;
            if (parameter == 136) return SpecTypeId.PipingDensity;
            if (parameter == 137) return SpecTypeId.Flow;
            if (parameter == 138) return SpecTypeId.PipingFriction;
            if (parameter == 139) return SpecTypeId.PipingPressure;
            if (parameter == 140) return SpecTypeId.PipingTemperature;
            if (parameter == 141) return SpecTypeId.PipingVelocity;
            if (parameter == 142) return SpecTypeId.PipingViscosity;
            if (parameter == 143) return SpecTypeId.PipeSize;
            if (parameter == 144) return SpecTypeId.PipingRoughness;
            if (parameter == 145) return SpecTypeId.Stress;
            if (parameter == 146) return SpecTypeId.UnitWeight;
            if (parameter == 147) return SpecTypeId.ThermalExpansionCoefficient;
            if (parameter == 148) return SpecTypeId.LinearMoment;
            // Around here the odd codes 149, 151 and 153 are absent, while 150, 152 and 154 map. A
            // stored 151 throws even though both of its neighbours succeed.
            if (parameter == 150) return SpecTypeId.ForceScale;
            if (parameter == 152) return SpecTypeId.LinearForceScale;
            if (parameter == 154) return SpecTypeId.AreaSpringCoefficient;
            if (parameter == 155) return SpecTypeId.PipingVolume;
            if (parameter == 156) return SpecTypeId.HvacViscosity;
            if (parameter == 157) return SpecTypeId.HeatTransferCoefficient;
            if (parameter == 158) return SpecTypeId.AirFlowDensity;
            if (parameter == 159) return SpecTypeId.Slope;
            if (parameter == 160) return SpecTypeId.CoolingLoad;
            if (parameter == 161) return SpecTypeId.CoolingLoadDividedByArea;
            if (parameter == 162) return SpecTypeId.CoolingLoadDividedByVolume;
            if (parameter == 163) return SpecTypeId.HeatingLoad;
            if (parameter == 164) return SpecTypeId.HeatingLoadDividedByArea;
            if (parameter == 165) return SpecTypeId.HeatingLoadDividedByVolume;
            if (parameter == 166) return SpecTypeId.AirFlowDividedByVolume;
            if (parameter == 167) return SpecTypeId.AirFlowDividedByCoolingLoad;
            if (parameter == 168) return SpecTypeId.AreaDividedByCoolingLoad;
            if (parameter == 169) return SpecTypeId.WireDiameter;
            if (parameter == 170) return SpecTypeId.HvacSlope;
            if (parameter == 171) return SpecTypeId.PipingSlope;
            if (parameter == 172) return SpecTypeId.Currency;
            if (parameter == 173) return SpecTypeId.Efficacy;
            if (parameter == 174) return SpecTypeId.Wattage;
            if (parameter == 175) return SpecTypeId.ColorTemperature;
            // Code 176 is absent between ColorTemperature at 175 and LuminousIntensity at 177.
            // From 177 onward every code up to 232 is handled.
            if (parameter == 177) return SpecTypeId.LuminousIntensity;
            if (parameter == 178) return SpecTypeId.Luminance;
            if (parameter == 179) return SpecTypeId.AreaDividedByHeatingLoad;
            if (parameter == 180) return SpecTypeId.Factor;
            if (parameter == 181) return SpecTypeId.ElectricalTemperature;
            if (parameter == 182) return SpecTypeId.CableTraySize;
            if (parameter == 183) return SpecTypeId.ConduitSize;
            if (parameter == 184) return SpecTypeId.ReinforcementVolume;
            if (parameter == 185) return SpecTypeId.ReinforcementLength;
            if (parameter == 186) return SpecTypeId.DemandFactor;
            if (parameter == 187) return SpecTypeId.DuctInsulationThickness;
            if (parameter == 188) return SpecTypeId.DuctLiningThickness;
            if (parameter == 189) return SpecTypeId.PipeInsulationThickness;
            if (parameter == 190) return SpecTypeId.ThermalResistance;
            if (parameter == 191) return SpecTypeId.ThermalMass;
            if (parameter == 192) return SpecTypeId.Acceleration;
            if (parameter == 193) return SpecTypeId.BarDiameter;
            if (parameter == 194) return SpecTypeId.CrackWidth;
            if (parameter == 195) return SpecTypeId.Displacement;
            if (parameter == 196) return SpecTypeId.Energy;
            if (parameter == 197) return SpecTypeId.StructuralFrequency;
            if (parameter == 198) return SpecTypeId.Mass;
            if (parameter == 199) return SpecTypeId.MassPerUnitLength;
            if (parameter == 200) return SpecTypeId.MomentOfInertia;
            if (parameter == 201) return SpecTypeId.SurfaceAreaPerUnitLength;
            if (parameter == 202) return SpecTypeId.Period;
            if (parameter == 203) return SpecTypeId.Pulsation;
            if (parameter == 204) return SpecTypeId.ReinforcementArea;
            if (parameter == 205) return SpecTypeId.ReinforcementAreaPerUnitLength;
            if (parameter == 206) return SpecTypeId.ReinforcementCover;
            if (parameter == 207) return SpecTypeId.ReinforcementSpacing;
            if (parameter == 208) return SpecTypeId.Rotation;
            if (parameter == 209) return SpecTypeId.SectionArea;
            if (parameter == 210) return SpecTypeId.SectionDimension;
            if (parameter == 211) return SpecTypeId.SectionModulus;
            if (parameter == 212) return SpecTypeId.SectionProperty;
            if (parameter == 213) return SpecTypeId.StructuralVelocity;
            if (parameter == 214) return SpecTypeId.WarpingConstant;
            if (parameter == 215) return SpecTypeId.Weight;
            if (parameter == 216) return SpecTypeId.WeightPerUnitLength;
            if (parameter == 217) return SpecTypeId.ThermalConductivity;
            if (parameter == 218) return SpecTypeId.SpecificHeat;
            if (parameter == 219) return SpecTypeId.SpecificHeatOfVaporization;
            if (parameter == 220) return SpecTypeId.Permeability;
            if (parameter == 221) return SpecTypeId.ElectricalResistivity;
            if (parameter == 222) return SpecTypeId.MassDensity;
            if (parameter == 223) return SpecTypeId.MassPerUnitArea;
            if (parameter == 224) return SpecTypeId.PipeDimension;
            if (parameter == 225) return SpecTypeId.PipingMass;
            if (parameter == 226) return SpecTypeId.PipeMassPerUnitLength;
            if (parameter == 227) return SpecTypeId.HvacTemperatureDifference;
            if (parameter == 228) return SpecTypeId.PipingTemperatureDifference;
            if (parameter == 229) return SpecTypeId.ElectricalTemperatureDifference;
            if (parameter == 230) return SpecTypeId.Time;
            if (parameter == 231) return SpecTypeId.Speed;
            if (parameter == 232) return SpecTypeId.Stationing;
            // Reached for zero, for negative codes, for every code above 232 and for the gaps in
            // the listing. The message carries the rejected number, and no value is returned to
            // the caller.
            throw new ArgumentException("Unknown parameter:" + parameter.ToString());
        }

        /// <summary>
        /// Turns a stored display-unit code into a UnitTypeId. Any negative code returns Custom
        /// before the other tests, so -1, the value ImportPsetProperties passes, and -500 both come
        /// back without an exception. Codes 3, 6, 16, 108 and 144 are absent, as is everything
        /// above 251. Those reach the ArgumentException at the end, and in SetParamValue that
        /// happens before any value is written.
        /// </summary>
        public static ForgeTypeId GetForgeUnits(int unittype)
        {
            if (unittype < 0) return UnitTypeId.Custom;
            // Worked example: code 2 returns Millimeters. If SetParamValue receives "1500" with
            // code 2 for a length parameter, it reads 1500 mm and converts it to Revit's internal
            // feet, about 4.921.
            if (unittype == 0) return UnitTypeId.Meters; // SI m
            if (unittype == 1) return UnitTypeId.Centimeters; // SI cm
            if (unittype == 2) return UnitTypeId.Millimeters; // SI mm
            // Code 3 is absent between Millimeters and FeetFractionalInches, and 6 is absent after
            // FractionalInches. A stored 3 or 6 ends at the exception rather than at a nearby
            // unit.
            if (unittype == 4) return UnitTypeId.FeetFractionalInches;
            if (unittype == 5) return UnitTypeId.FractionalInches;
            if (unittype == 7) return UnitTypeId.Acres; // WEI 1.234 ac
            if (unittype == 8) return UnitTypeId.Hectares; // SI 1.234 ha
            if (unittype == 9) return UnitTypeId.MetersCentimeters; // SI 1 m 23 cm
            if (unittype == 10) return UnitTypeId.CubicYards; // WEI 1.234 yd³
            if (unittype == 11) return UnitTypeId.SquareFeet; // WEI 1.234 ft²
            if (unittype == 12) return UnitTypeId.SquareMeters; // SI 1.234 m²
            if (unittype == 13) return UnitTypeId.CubicFeet; // WEI 1.234 ft³
            if (unittype == 14) return UnitTypeId.CubicMeters; // SI 1.23 m³
            if (unittype == 15) return UnitTypeId.Degrees; // 1.234 °
            // Code 16 is absent between Degrees at 15 and General at 17. From 17 the codes are
            // consecutive up to 107.
            if (unittype == 17) return UnitTypeId.General; // 1.234
            if (unittype == 18) return UnitTypeId.Fixed; // 1234
            if (unittype == 19) return UnitTypeId.Percentage; // SI 12.34%
            if (unittype == 20) return UnitTypeId.SquareInches; // WEI 1.2345 in²
            if (unittype == 21) return UnitTypeId.SquareCentimeters; // SI 1.234 cm²
            if (unittype == 22) return UnitTypeId.SquareMillimeters; // SI 1.234 mm²
            if (unittype == 23) return UnitTypeId.CubicInches; // WEI 1.234 in³
            if (unittype == 24) return UnitTypeId.CubicCentimeters; // SI 1.234 cm³
            if (unittype == 25) return UnitTypeId.CubicMillimeters; // SI 1.234 mm³
            if (unittype == 26) return UnitTypeId.Liters; // SI 1.234 L
            if (unittype == 27) return UnitTypeId.UsGallons; // WEI 1.234 US gal
            if (unittype == 28) return UnitTypeId.KilogramsPerCubicMeter; // SI kg/m³
            if (unittype == 29) return UnitTypeId.PoundsMassPerCubicFoot; // WEI lbm/ft³
            if (unittype == 30) return UnitTypeId.PoundsMassPerCubicInch; // WEI lbm/in³
            if (unittype == 31) return UnitTypeId.BritishThermalUnits; // WEI 1.23 BTU
            if (unittype == 32) return UnitTypeId.Calories; // SI 1.234 cal
            if (unittype == 33) return UnitTypeId.Kilocalories; // SI 1.234 kcal
            if (unittype == 34) return UnitTypeId.Joules; // SI 1.234 J
            if (unittype == 35) return UnitTypeId.KilowattHours; // SI 1.234 kW·h
            if (unittype == 36) return UnitTypeId.Therms; // WEI 1.234 thm
            if (unittype == 37) return UnitTypeId.InchesOfWater60DegreesFahrenheitPer100Feet; // WEI 1.234 inH₂O/100ft
            if (unittype == 38) return UnitTypeId.PascalsPerMeter; // SI 1.23 Pa/m
            if (unittype == 39) return UnitTypeId.Watts; // SI 1 W
            if (unittype == 40) return UnitTypeId.Kilowatts; // SI 1.234 kW
            if (unittype == 41) return UnitTypeId.BritishThermalUnitsPerSecond; // WEI 1.234 BTU/s
            if (unittype == 42) return UnitTypeId.BritishThermalUnitsPerHour; // WEI 1.234 BTU/hr
            if (unittype == 43) return UnitTypeId.CaloriesPerSecond; // SI 1.23 cal/s
            if (unittype == 44) return UnitTypeId.KilocaloriesPerSecond; // SI 1.23 kcal/s
            if (unittype == 45) return UnitTypeId.WattsPerSquareFoot; // WEI 1.23 W/ft²
            if (unittype == 46) return UnitTypeId.WattsPerSquareMeter; // SI 1 W/m²
            if (unittype == 47) return UnitTypeId.InchesOfWater60DegreesFahrenheit;// WEI 1.234 inH₂O
            if (unittype == 48) return UnitTypeId.Pascals; // SI 1 Pa
            if (unittype == 49) return UnitTypeId.Kilopascals; // SI 1.234 kPa
            if (unittype == 50) return UnitTypeId.Megapascals; // SI 1.234 MPa
            if (unittype == 51) return UnitTypeId.PoundsForcePerSquareInch; // WEI 1.23 psi
            if (unittype == 52) return UnitTypeId.InchesOfMercury32DegreesFahrenheit; // WEI 1.23 inHg
            if (unittype == 53) return UnitTypeId.MillimetersOfMercury; // SI 1.234 mmHg
            if (unittype == 54) return UnitTypeId.Atmospheres; // 1.23 atm
            if (unittype == 55) return UnitTypeId.Bars; // 1.23 bar
            if (unittype == 56) return UnitTypeId.Fahrenheit; // WEI 123 °F
            if (unittype == 57) return UnitTypeId.Celsius; // SI 12.3 °C
            if (unittype == 58) return UnitTypeId.Kelvin; // SI 123 K
            if (unittype == 59) return UnitTypeId.Rankine; // WEI 123 °R
            if (unittype == 60) return UnitTypeId.FeetPerMinute; // WEI 1.23 ft/min
            if (unittype == 61) return UnitTypeId.MetersPerSecond; // SI 1 m/s
            if (unittype == 62) return UnitTypeId.CentimetersPerMinute; // SI 1.23 cm/min
            if (unittype == 63) return UnitTypeId.CubicFeetPerMinute; // WEI 1.234 cfm
            if (unittype == 64) return UnitTypeId.LitersPerSecond; // SI 1.23 L/s
            if (unittype == 65) return UnitTypeId.CubicMetersPerSecond; // SI 1.234 m³/s
            if (unittype == 66) return UnitTypeId.CubicMetersPerHour; // SI 1.234 m³/h
            if (unittype == 67) return UnitTypeId.UsGallonsPerMinute; // 1.234 gpm
            if (unittype == 68) return UnitTypeId.UsGallonsPerHour; // 1.234 gph
            if (unittype == 69) return UnitTypeId.Amperes; // SI 1 A
            if (unittype == 70) return UnitTypeId.Kiloamperes; // SI 1.23 kA
            if (unittype == 71) return UnitTypeId.Milliamperes; // SI 1.23 mA
            if (unittype == 72) return UnitTypeId.Volts; // SI 1 V
            if (unittype == 73) return UnitTypeId.Kilovolts; // SI 1.23 kV
            if (unittype == 74) return UnitTypeId.Millivolts; // SI 1 mV
            if (unittype == 75) return UnitTypeId.Hertz; // SI 1.24 Hz
            if (unittype == 76) return UnitTypeId.CyclesPerSecond; // SI 1.24 cycles/s
            if (unittype == 77) return UnitTypeId.Lux; // SI 1 lx
            if (unittype == 78) return UnitTypeId.Footcandles; // 1.23 fc
            if (unittype == 79) return UnitTypeId.Footlamberts; // 1.234 fL
            if (unittype == 80) return UnitTypeId.CandelasPerSquareFoot; // 1.234 cd/ft²
            if (unittype == 81) return UnitTypeId.Candelas; // SI 1 cd
            if (unittype == 82) return UnitTypeId.CandelasPerSquareMeter; // SI 1.234 cd/m²
            if (unittype == 83) return UnitTypeId.Lumens; // SI 1 lm
            if (unittype == 84) return UnitTypeId.VoltAmperes; // SI 1 V·A
            if (unittype == 85) return UnitTypeId.KilovoltAmperes; // SI 1.234 kV·A
            if (unittype == 86) return UnitTypeId.Horsepower; // WEI 8.4623 hp
            if (unittype == 87) return UnitTypeId.Newtons; // SI 1.23 N
            if (unittype == 88) return UnitTypeId.DekanewtonMeters; // SI 1.23 daN·m
            if (unittype == 89) return UnitTypeId.KilonewtonMeters; // SI 1.23 kN·m
            if (unittype == 90) return UnitTypeId.MeganewtonMeters; // SI 1.23 MN·m
            if (unittype == 91) return UnitTypeId.Kips; // WEI 1.23 k
            if (unittype == 92) return UnitTypeId.KilogramForceMeters; // MET 1.23 kgf·m
            if (unittype == 93) return UnitTypeId.TonnesForce; // MET 1.23 tf
            if (unittype == 94) return UnitTypeId.PoundsForce; // WEI 1.23 lbf
            if (unittype == 95) return UnitTypeId.NewtonsPerMeter; // SI 1.23 N/m
            if (unittype == 96) return UnitTypeId.DekanewtonMetersPerMeter; // SI 1.23 daN·m/m
            if (unittype == 97) return UnitTypeId.KilonewtonMetersPerMeter; // SI 1.23 kN·m/m
            if (unittype == 98) return UnitTypeId.MeganewtonMetersPerMeter; // SI 1.23 MN·m/m
            if (unittype == 99) return UnitTypeId.KipsPerFoot; // WEI 1.23 k/ft
            if (unittype == 100) return UnitTypeId.KilogramForceMetersPerMeter; // MET 1.23 kgf·m/m
            if (unittype == 101) return UnitTypeId.TonnesForcePerMeter; // MET 1.23 tf/m
            if (unittype == 102) return UnitTypeId.PoundsForcePerFoot; // WEI 1.23 lbf/ft
            if (unittype == 103) return UnitTypeId.NewtonsPerSquareMeter; // SI 1.23 N/m²
            if (unittype == 104) return UnitTypeId.Dekanewtons; // SI 1.23 daN
            if (unittype == 105) return UnitTypeId.KilonewtonsPerSquareMeter; // SI 1.23 kN/m²
            if (unittype == 106) return UnitTypeId.Meganewtons; // SI 1.23 MN
            if (unittype == 107) return UnitTypeId.KipsPerSquareFoot; // WEI 1.23 k/ft²
            // Code 108 is absent, so the run jumps from KipsPerSquareFoot at 107 to
            // TonneForceMetersPerMeter at 109. Codes 109 to 143 then follow without a gap.
            if (unittype == 109) return UnitTypeId.TonneForceMetersPerMeter;
            if (unittype == 110) return UnitTypeId.PoundsForcePerSquareFoot; // WEI 1.23 lbf/ft²
            if (unittype == 111) return UnitTypeId.NewtonMeters; // SI 1.23 N·m
            if (unittype == 112) return UnitTypeId.DekanewtonsPerMeter; // SI 1.23 daN/m
            if (unittype == 113) return UnitTypeId.Kilonewtons; // SI 1.23 kN
            if (unittype == 114) return UnitTypeId.MeganewtonsPerMeter; // SI 1.23 MN/m
            if (unittype == 115) return UnitTypeId.KipFeet; // WEI 1.23 k·ft
            if (unittype == 116) return UnitTypeId.KilogramsForcePerMeter;
            if (unittype == 117) return UnitTypeId.TonneForceMeters; // MET 1.23 tf·m
            if (unittype == 118) return UnitTypeId.PoundForceFeet; // WEI 1.23 lbf·ft
            if (unittype == 119) return UnitTypeId.MetersPerKilonewton; // SI 1.23 m/kN
            if (unittype == 120) return UnitTypeId.FeetPerKip; // WEI 1.23 ft/k
            if (unittype == 121) return UnitTypeId.SquareMetersPerKilonewton; // SI 1.23 m²/kN
            if (unittype == 122) return UnitTypeId.SquareFeetPerKip; // WEI 1.23 ft²/k
            if (unittype == 123) return UnitTypeId.CubicMetersPerKilonewton; // SI 1.23 m³/kN
            if (unittype == 124) return UnitTypeId.CubicFeetPerKip; // WEI 1.23 ft³/k
            if (unittype == 125) return UnitTypeId.InverseKilonewtons;
            if (unittype == 126) return UnitTypeId.InverseKips; // WEI 1.23 1/k
            if (unittype == 127) return UnitTypeId.FeetOfWater39_2DegreesFahrenheitPer100Feet;
            if (unittype == 128) return UnitTypeId.FeetOfWater39_2DegreesFahrenheit; // WEI 123 ft·H₂O @ 39.2F
            if (unittype == 129) return UnitTypeId.PascalSeconds; // SI 1.234 Pa·s
            if (unittype == 130) return UnitTypeId.PoundsMassPerFootSecond; // WEI 1.23 lbm/(ft·s)
            if (unittype == 131) return UnitTypeId.Centipoises; // SI 1 cP
            if (unittype == 132) return UnitTypeId.FeetPerSecond; // WEI 1.23 ft/s
            if (unittype == 133) return UnitTypeId.KipsPerSquareInch; // WEI 1.23 k/in²
            if (unittype == 134) return UnitTypeId.KilonewtonsPerCubicMeter; // SI 1.23 kN/m³
            if (unittype == 135) return UnitTypeId.PoundsForcePerCubicFoot; // WEI 1.23 lbf/ft³
            if (unittype == 136) return UnitTypeId.KipsPerCubicInch; // WEI 1.234 k/in³
            if (unittype == 137) return UnitTypeId.InverseDegreesFahrenheit; // WEI 1/(12 °F)
            if (unittype == 138) return UnitTypeId.InverseDegreesCelsius; // SI 1/(22 °C)
            if (unittype == 139) return UnitTypeId.NewtonMetersPerMeter; // SI 1.234 N·m/m
            if (unittype == 140) return UnitTypeId.DekanewtonsPerSquareMeter; // SI 1.234 daN/m²
            if (unittype == 141) return UnitTypeId.KilonewtonsPerMeter; // SI 1.234 kN/m
            if (unittype == 142) return UnitTypeId.MeganewtonsPerSquareMeter; // SI 1.234 MN/m²
            if (unittype == 143) return UnitTypeId.KipFeetPerFoot; // WEI 1.234 k·ft/ft
            // Code 144 is absent between KipFeetPerFoot at 143 and TonnesForcePerSquareMeter at
            // 145. From 145 every code up to 251 maps.
            if (unittype == 145) return UnitTypeId.TonnesForcePerSquareMeter; // MET 1.234 tf/m²
            if (unittype == 146) return UnitTypeId.PoundForceFeetPerFoot; // WEI 1.234 lb·ft/ft
            if (unittype == 147) return UnitTypeId.PoundsMassPerFootHour; // WEI 1.23 lb/(h·ft)
            if (unittype == 148) return UnitTypeId.KipsPerInch; // WEI 1.23 k/in
            if (unittype == 149) return UnitTypeId.KipsPerCubicFoot; // WEI 1.23 k/ft³
            if (unittype == 150) return UnitTypeId.KipFeetPerDegree; // WEI 1.23 k·ft/°
            if (unittype == 151) return UnitTypeId.KilonewtonMetersPerDegree; // SI 1.23 kN·m/°
            if (unittype == 152) return UnitTypeId.KipFeetPerDegreePerFoot; // WEI 1.23 k·ft/°/ft
            if (unittype == 153) return UnitTypeId.KilonewtonMetersPerDegreePerMeter; // SI 1.23 kN·m/°/m
            if (unittype == 154) return UnitTypeId.WattsPerSquareMeterKelvin; // SI 1.234 W/(m²·K)
            if (unittype == 155) return UnitTypeId.BritishThermalUnitsPerHourSquareFootDegreeFahrenheit; // WEI 1.234 BTU/(h·ft²·°F)
            if (unittype == 156) return UnitTypeId.CubicFeetPerMinuteSquareFoot; // WEI 1.23 cfm/ft²
            if (unittype == 157) return UnitTypeId.LitersPerSecondSquareMeter; // 1.23 L/(s·m²)
            if (unittype == 158) return UnitTypeId.RatioTo10;
            if (unittype == 159) return UnitTypeId.RatioTo12;
            if (unittype == 160) return UnitTypeId.SlopeDegrees; // 1.23°
            if (unittype == 161) return UnitTypeId.RiseDividedBy12Inches; // WEI 1/2.34 in
            if (unittype == 162) return UnitTypeId.RiseDividedBy1Foot; // WEI 1/2.34 ft
            if (unittype == 163) return UnitTypeId.RiseDividedBy1000Millimeters; // SI 1/2.34 mm
            if (unittype == 164) return UnitTypeId.WattsPerCubicFoot; // WEI 1.23 W/(ft³)
            if (unittype == 165) return UnitTypeId.WattsPerCubicMeter; // SI 1.23 W/(m³)
            if (unittype == 166) return UnitTypeId.BritishThermalUnitsPerHourSquareFoot; // WEI 1.23 Btu/(h·ft²)
            if (unittype == 167) return UnitTypeId.BritishThermalUnitsPerHourCubicFoot; // WEI 1.23 Btu/(h·ft³)
            if (unittype == 168) return UnitTypeId.TonsOfRefrigeration; // WEI 1.23 ton
            if (unittype == 169) return UnitTypeId.CubicFeetPerMinuteCubicFoot; // WEI 1.23 cfm/ft³
            if (unittype == 170) return UnitTypeId.LitersPerSecondCubicMeter; // SI 1.23 L/(s·m³)
            if (unittype == 171) return UnitTypeId.CubicFeetPerMinuteTonOfRefrigeration; // WEI 1.23 cfm/ton
            if (unittype == 172) return UnitTypeId.LitersPerSecondKilowatt; // SI 1.23 (L/s)/kW
            if (unittype == 173) return UnitTypeId.SquareFeetPerTonOfRefrigeration; // WEI 1.234 ft²/ton
            if (unittype == 174) return UnitTypeId.SquareMetersPerKilowatt; // SI 1.234 m²/kW
            if (unittype == 175) return UnitTypeId.Currency; // 1.234
            if (unittype == 176) return UnitTypeId.LumensPerWatt; // SI 12.34 lm/W
            if (unittype == 177) return UnitTypeId.SquareFeetPer1000BritishThermalUnitsPerHour; // WEI 1.234 ft²/(kBtu/hr)
            if (unittype == 178) return UnitTypeId.KilonewtonsPerSquareCentimeter; // SI 1.234 kN/cm²
            if (unittype == 179) return UnitTypeId.NewtonsPerSquareMillimeter; // SI 1.234 N/mm²
            if (unittype == 180) return UnitTypeId.KilonewtonsPerSquareMillimeter; // SI 1.234 kN/mm²
            if (unittype == 181) return UnitTypeId.RiseDividedBy120Inches; // WEI 1/122 in
            if (unittype == 182) return UnitTypeId.OneToRatio; // 1:2.34
            if (unittype == 183) return UnitTypeId.RiseDividedBy10Feet; // WEI 12.3/10 ft
            if (unittype == 184) return UnitTypeId.HourSquareFootDegreesFahrenheitPerBritishThermalUnit; // WEI 12 ft²·°F·h/BTU
            if (unittype == 185) return UnitTypeId.SquareMeterKelvinsPerWatt; // SI 1.23 m²·K/W
            if (unittype == 186) return UnitTypeId.BritishThermalUnitsPerSquareFootDegreeFahrenheit; // WEI 1.23 BTU/ft²/°F
            if (unittype == 187) return UnitTypeId.JoulesPerKelvin; // SI 1.234 J/K
            if (unittype == 188) return UnitTypeId.KilojoulesPerKelvin; // SI 1.234 kJ/K
            if (unittype == 189) return UnitTypeId.Kilograms; // SI 1.23 kg
            if (unittype == 190) return UnitTypeId.Tonnes; // SI 1.23 t (Metric tonnes)
            if (unittype == 191) return UnitTypeId.PoundsMass; // WEI 1.23 lbm (mass pound)
            if (unittype == 192) return UnitTypeId.MetersPerSecondSquared; // SI 1.23 m/s²
            if (unittype == 193) return UnitTypeId.KilometersPerSecondSquared; // SI 1.23 km/s²
            if (unittype == 194) return UnitTypeId.InchesPerSecondSquared; // WEI 1.23 in/s²
            if (unittype == 195) return UnitTypeId.FeetPerSecondSquared; // WEI 1.23 ft/s²
            if (unittype == 196) return UnitTypeId.MilesPerSecondSquared; // WEI 1.23 mile/s²
            if (unittype == 197) return UnitTypeId.FeetToTheFourthPower; // WEI 1.23 ft⁴
            if (unittype == 198) return UnitTypeId.InchesToTheFourthPower; // WEI 1.23 in⁴
            if (unittype == 199) return UnitTypeId.MillimetersToTheFourthPower; // SI 1.23 mm⁴
            if (unittype == 200) return UnitTypeId.CentimetersToTheFourthPower; // SI 1.23 cm⁴
            if (unittype == 201) return UnitTypeId.MetersToTheFourthPower; // SI 1.23 m⁴
            if (unittype == 202) return UnitTypeId.FeetToTheSixthPower; // WEI 12.3 ft⁶
            if (unittype == 203) return UnitTypeId.InchesToTheSixthPower; // WEI 1.23 in⁶
            if (unittype == 204) return UnitTypeId.MillimetersToTheSixthPower; // SI 1.23 mm⁶
            if (unittype == 205) return UnitTypeId.CentimetersToTheSixthPower; // SI 1.23 cm⁶
            if (unittype == 206) return UnitTypeId.MetersToTheSixthPower; // SI 1.23 m⁶
            if (unittype == 207) return UnitTypeId.SquareFeetPerFoot; // WEI 1.23 ft²/ft
            if (unittype == 208) return UnitTypeId.SquareInchesPerFoot; // WEI 1.23 in²/ft
            if (unittype == 209) return UnitTypeId.SquareMillimetersPerMeter; // SI 1.23 mm²/m
            if (unittype == 210) return UnitTypeId.SquareCentimetersPerMeter; // SI 1.23 cm²/m
            if (unittype == 211) return UnitTypeId.SquareMetersPerMeter; // SI 1.23 m²/m
            if (unittype == 212) return UnitTypeId.KilogramsPerMeter; // SI 1.23 kg/m
            if (unittype == 213) return UnitTypeId.PoundsMassPerFoot; // WEI 1.23 lbm/ft
            if (unittype == 214) return UnitTypeId.Radians; // SI 1.23 rad
            if (unittype == 215) return UnitTypeId.Gradians; // SI 1.23 gon
            if (unittype == 216) return UnitTypeId.RadiansPerSecond; // SI 1.23 rad/s
            if (unittype == 217) return UnitTypeId.Milliseconds; // SI 1.234 ms
            if (unittype == 218) return UnitTypeId.Seconds; // SI 1.2 s
            if (unittype == 219) return UnitTypeId.Minutes; // 1.2 min
            if (unittype == 220) return UnitTypeId.Hours; // 1.2 h
            if (unittype == 221) return UnitTypeId.KilometersPerHour; // SI 1.23 km/h
            if (unittype == 222) return UnitTypeId.MilesPerHour; // WEI 1.23 mph
            if (unittype == 223) return UnitTypeId.Kilojoules; // SI 1.23 kJ
            if (unittype == 224) return UnitTypeId.KilogramsPerSquareMeter; // SI 1.23 kg/m²
            if (unittype == 225) return UnitTypeId.PoundsMassPerSquareFoot; // WEI 1.23 lbm/ft²
            if (unittype == 226) return UnitTypeId.WattsPerMeterKelvin; // SI 1.23 W/(m·K)
            if (unittype == 227) return UnitTypeId.JoulesPerGramDegreeCelsius; // SI 1.23 J/(g·°C)
            if (unittype == 228) return UnitTypeId.JoulesPerGram; // SI 1.23 J/g
            if (unittype == 229) return UnitTypeId.NanogramsPerPascalSecondSquareMeter; // SI 1.23 ng/(Pa·s·m²)
            if (unittype == 230) return UnitTypeId.OhmMeters; // SI 1.23 Ohm·m
            if (unittype == 231) return UnitTypeId.BritishThermalUnitsPerHourFootDegreeFahrenheit; // WEI 1.23 BTU/(h·ft·°F)
            if (unittype == 232) return UnitTypeId.BritishThermalUnitsPerPoundDegreeFahrenheit; // WEI 1.23 BTU/(lb·°F)
            if (unittype == 233) return UnitTypeId.BritishThermalUnitsPerPound; // WEI 1.23 BTU/lb
            if (unittype == 234) return UnitTypeId.GrainsPerHourSquareFootInchMercury; // WEI 1.23 gr/h·ft²·inHg
            if (unittype == 235) return UnitTypeId.PerMille; // SI 1.23 ‰
            if (unittype == 236) return UnitTypeId.Decimeters; // SI 1.23 dm
            if (unittype == 237) return UnitTypeId.JoulesPerKilogramDegreeCelsius; // SI 1.23 J/(kg·°C)
            if (unittype == 238) return UnitTypeId.MicrometersPerMeterDegreeCelsius; // SI 12.3 µm/(m·°C)
            if (unittype == 239) return UnitTypeId.MicroinchesPerInchDegreeFahrenheit; // WEI 1 µin/(in·°F)
            if (unittype == 240) return UnitTypeId.UsTonnesMass; // WEI 1.23 English Tonnes
            if (unittype == 241) return UnitTypeId.UsTonnesForce; // WEI 1.23 English Tonnes
            if (unittype == 242) return UnitTypeId.LitersPerMinute; // 12.34 L/min
            if (unittype == 243) return UnitTypeId.FahrenheitInterval; // 1.23 °F
            if (unittype == 244) return UnitTypeId.CelsiusInterval; // 1.23 °C
            if (unittype == 245) return UnitTypeId.KelvinInterval; // 1.23 K
            if (unittype == 246) return UnitTypeId.RankineInterval; // 1.23 °R
            if (unittype == 247) return UnitTypeId.StationingMeters; // SI 1
            if (unittype == 248) return UnitTypeId.StationingFeet; // WEI 1
            if (unittype == 249) return UnitTypeId.CubicFeetPerHour; //1.23 "ft³/hr"
            if (unittype == 250) return UnitTypeId.LitersPerHour; // 1.23 L/hr
            if (unittype == 251) return UnitTypeId.RatioTo1; // 1.23 : 1

            // Any non-negative code not listed above lands here. This includes 252 and higher, so
            // a caller that stores a newer code than this list knows gets an exception rather than
            // a guessed unit.
            throw new ArgumentException("Unknown unit:" + unittype.ToString());
        }

        /// <summary>
        /// Only stores the application handle. No Revit call happens here, and the importer is not
        /// built until ImportPsetProperties first needs to add a missing definition.
        /// </summary>
        public ImportCommon(UIApplication uiApp)
        {
            this.uiApp = uiApp;
        }
        /// <summary>
        /// Writes every property of every set onto importedElement. A parameter is matched by the
        /// property's GUID and created first if it is missing. All writes share one transaction, so
        /// they either commit together or are rolled back together: an exception thrown inside the
        /// using block leaves the transaction uncommitted, and disposing it rolls it back. Revit
        /// refuses to start a transaction while another is open on targetDoc, so this must not be
        /// called from inside one. isInstance only affects new definitions; existing parameters are
        /// written as found.
        /// </summary>
        public void ImportPsetProperties(Document targetDoc, Element importedElement, SolveriaPropertySets psets, bool isInstance)
        {
            // Every definition created here uses the text spec and the Data group, whatever the
            // property's own kind. A newly created parameter therefore has String storage, and
            // SetParamValue stores its value as text.
            ForgeTypeId textForge = SpecTypeId.String.Text;
            ForgeTypeId dataGroup = GroupTypeId.Data;
            // The writes below change the document, and Revit only allows that while a transaction
            // is open. The using block makes sure the transaction is disposed even when an
            // exception escapes the loops.
            using (Transaction t = new Transaction(targetDoc))
            {
                // Started once, outside both loops. An empty psets still starts and commits a
                // transaction that contains no changes.
                t.Start("SolveRia - Adding Pset Properties");
                foreach (SolveriaPropertySet pset in psets)
                {
                    foreach (SolveriaXMLProperty psetProp in pset)
                    {
                        // The lookup is by GUID, so it matches a shared parameter by identity and
                        // not by its displayed name. new Guid throws on a null or malformed
                        // string, and that exception leaves the method and discards every change
                        // made earlier in this call.
                        Parameter rvtParam = importedElement.get_Parameter(new Guid(psetProp.Guid));
                        // A null result means the element has no parameter with this GUID yet. It
                        // is then created and looked up again before any value is written.
                        if (rvtParam == null)
                        {
                            // The name gets one leading space unless it already starts with one.
                            // For example, "Area" becomes " Area" while " Area" is kept as is, so
                            // importing the same property again does not add a second space. Name
                            // must not be null, since StartsWith is called on it.
                            string name = psetProp.Name;
                            if (!name.StartsWith(" "))
                                name = " " + psetProp.Name;
                            // A null description is replaced by an empty string so the definition
                            // call always receives text. An existing description, including an
                            // empty one, is passed through unchanged.
                            string descr = psetProp.Description;
                            if (psetProp.Description == null) descr = string.Empty;
                            // The importer property builds the importer here on first use. The
                            // GUID passed is the same one used for the lookups before and after,
                            // which is what lets the second lookup find the parameter this call
                            // adds. The category of importedElement is passed along, together with
                            // the instance or type choice from isInstance.
                            ParameterImporter.AddDefinitionToProject(targetDoc,
                                importedElement.Category, name, psetProp.Guid, descr, textForge, isInstance, dataGroup, false);

                            // Looked up again by the same GUID after the definition was added. If
                            // the new parameter still does not appear on this element, the result
                            // stays null and the property is skipped below without any error.
                            rvtParam = importedElement.get_Parameter(new Guid(psetProp.Guid));
                        }
                        // A parameter that is still missing, or one that is read-only, is skipped
                        // silently. No other property's write is affected, and the loop moves on
                        // to the next property.
                        if (rvtParam != null && !rvtParam.IsReadOnly)
                        {
                            // The value gets the same single leading space rule as the name. For
                            // example, "12" becomes " 12" and " 12" stays the same. Value must not
                            // be null, since StartsWith is called on it.
                            string val = psetProp.Value;
                            if (!psetProp.Value.StartsWith(" "))
                                val = " " + val;
                            // -1 stores the value as it is, without a unit conversion.
                            SetParamValue(rvtParam, val, -1);
                        }
                    }
                }
                // Committed once after every set has been processed. Until this line nothing
                // written above is kept in the document, and an exception anywhere before it drops
                // the whole batch.
                t.Commit();
            }
        }

        /// <summary>
        /// Converts the text according to the parameter's storage type and writes it. units matters
        /// only for Double storage: -1 means the number is already in internal units, and any other
        /// code names the unit the number is written in. The String, Integer, ElementId and other
        /// branches ignore units entirely.
        /// </summary>
        private void SetParamValue(Parameter rvtParam, string value, int units)
        {
            // The branch is chosen by how Revit stores the parameter, not by the definition's
            // spec. A text-spec parameter created by ImportPsetProperties lands in the String
            // branch, while an existing parameter found by GUID may take any branch.
            switch (rvtParam.StorageType)
            {
                // Commas are replaced by points and the text is parsed with the invariant culture,
                // so "2,5" and "2.5" both give 2.5, and the leading space added by the caller is
                // accepted. Text that is not a number throws FormatException, which leaves the
                // method without setting the parameter.
                case StorageType.Double:
                    // The unit is looked up before the -1 test. With -1 this returns Custom and
                    // the result goes unused, but an unlisted non-negative code throws here before
                    // the text is even parsed.
                    ForgeTypeId unit = GetForgeUnits(units);
                    // With -1 the parsed number is stored as is. Any other code converts it from
                    // the named unit into Revit's internal units. For example, "1500" with code 2
                    // is read as millimetres and stored as about 4.921 feet.
                    if (units == -1)
                        rvtParam.Set(Convert.ToDouble(value.Replace(',', '.'), CultureInfo.InvariantCulture));
                    else
                        rvtParam.Set(UnitUtils.ConvertToInternalUnits(Convert.ToDouble(value.Replace(',', '.'), CultureInfo.InvariantCulture), unit));
                    break;
                // The text is stored exactly as received, including the leading space that
                // ImportPsetProperties adds.
                case StorageType.String:
                    rvtParam.Set(value);
                    break;
                // Convert.ToInt32 without a provider uses the current culture and gets no comma
                // replacement. " 12" becomes 12, while "1.5" or "abc" throws FormatException.
                // Yes/No parameters also use Integer storage, so their values arrive here as whole
                // numbers.
                case StorageType.Integer:
                    rvtParam.Set(Convert.ToInt32(value));
                    break;
                // The text is read as an element id number. For example, " 345" becomes ElementId
                // 345. The id is not checked against targetDoc here, and text that is not a whole
                // number throws FormatException before Set is called.
                case StorageType.ElementId:
                    rvtParam.Set(new ElementId(Convert.ToInt32(value)));
                    break;
                // Parameters without a storage type, and any storage type not listed above, are
                // handed the raw string. What Set does with it is left to Revit.
                case StorageType.None:
                    rvtParam.Set(value);
                    break;
                default:
                    rvtParam.Set(value);
                    break;
            }
        }

        /// <summary>
        /// The importer is disposed only if one was created. The field is not cleared afterwards,
        /// so the property would hand back the disposed importer. The instance should therefore not
        /// run further imports after Dispose.
        /// </summary>
        public void Dispose()
        {
            if (paramImporter != null)
            {
                paramImporter.Dispose();
            }
        }
    }
}

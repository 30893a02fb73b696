// Stand-in for Revit 2024's API (Autodesk.Revit.DB units: ForgeTypeId, UnitTypeId, SpecTypeId, GroupTypeId, UnitUtils, Units, FormatOptions): in-memory, only the members this project calls. See README.
// Internal units are Revit's: feet, kilograms, seconds, amperes, kelvins, candelas, radians.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB;

public partial class ForgeTypeId : IEquatable<ForgeTypeId>
{
    public ForgeTypeId() { TypeId = ""; }
    public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
    public string TypeId { get; }
    public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
    public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
    public override int GetHashCode() => TypeId.GetHashCode();
    public override string ToString() => TypeId;
    public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
    public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
}

public enum UnitSystem { Metric = 0, Imperial = 1 }
public enum DisplayUnit { IMPERIAL = 0, METRIC = 1 }

/// <summary>Each unit is its internal value of one unit (+ offset for temperatures); the type id is made from the member name.</summary>
public static partial class UnitTypeId
{
    internal static readonly Dictionary<string, double[]> Factors = new Dictionary<string, double[]>();
    static UnitTypeId() { foreach (var p in typeof(UnitTypeId).GetProperties()) p.GetValue(null); }
    static ForgeTypeId U(double factor, double offset = 0, [CallerMemberName] string name = null)
    {
        var id = new ForgeTypeId("autodesk.unit.unit:" + char.ToLower(name[0]) + name.Substring(1) + "-1.0.1");
        lock (Factors) Factors[id.TypeId] = new[] { factor, offset };
        return id;
    }
    public static ForgeTypeId Meters => U(3.28083989501312); public static ForgeTypeId StationingMeters => U(3.28083989501312);
    public static ForgeTypeId MetersCentimeters => U(3.28083989501312); public static ForgeTypeId Decimeters => U(0.328083989501312);
    public static ForgeTypeId Centimeters => U(0.0328083989501312); public static ForgeTypeId Millimeters => U(0.00328083989501312);
    public static ForgeTypeId StationingFeet => U(1); public static ForgeTypeId FeetFractionalInches => U(1);
    public static ForgeTypeId FractionalInches => U(0.0833333333333333);
    public static ForgeTypeId SquareMeters => U(10.7639104167097); public static ForgeTypeId SquareCentimeters => U(0.00107639104167097);
    public static ForgeTypeId SquareMillimeters => U(1.07639104167097e-05); public static ForgeTypeId SquareFeet => U(1);
    public static ForgeTypeId SquareInches => U(0.00694444444444444); public static ForgeTypeId Acres => U(43560);
    public static ForgeTypeId Hectares => U(107639.104167097); public static ForgeTypeId CubicMeters => U(35.3146667214886);
    public static ForgeTypeId CubicCentimeters => U(3.53146667214886e-05); public static ForgeTypeId CubicMillimeters => U(3.53146667214886e-08);
    public static ForgeTypeId CubicFeet => U(1); public static ForgeTypeId CubicInches => U(0.000578703703703704);
    public static ForgeTypeId CubicYards => U(27); public static ForgeTypeId Liters => U(0.0353146667214886);
    public static ForgeTypeId UsGallons => U(0.133680555555556); public static ForgeTypeId MetersToTheFourthPower => U(115.861767458952);
    public static ForgeTypeId CentimetersToTheFourthPower => U(1.15861767458952e-06);
    public static ForgeTypeId MillimetersToTheFourthPower => U(1.15861767458952e-10);
    public static ForgeTypeId InchesToTheFourthPower => U(4.82253086419753e-05); public static ForgeTypeId FeetToTheFourthPower => U(1);
    public static ForgeTypeId MetersToTheSixthPower => U(1247.12568564981);
    public static ForgeTypeId CentimetersToTheSixthPower => U(1.24712568564981e-09);
    public static ForgeTypeId MillimetersToTheSixthPower => U(1.24712568564981e-15);
    public static ForgeTypeId InchesToTheSixthPower => U(3.34897976680384e-07); public static ForgeTypeId FeetToTheSixthPower => U(1);
    public static ForgeTypeId SquareMetersPerMeter => U(3.28083989501312); public static ForgeTypeId SquareCentimetersPerMeter => U(0.000328083989501312);
    public static ForgeTypeId SquareMillimetersPerMeter => U(3.28083989501312e-06);
    public static ForgeTypeId SquareInchesPerFoot => U(0.00694444444444444); public static ForgeTypeId SquareFeetPerFoot => U(1);
    public static ForgeTypeId Radians => U(1); public static ForgeTypeId Degrees => U(0.0174532925199433);
    public static ForgeTypeId Gradians => U(0.015707963267949); public static ForgeTypeId RadiansPerSecond => U(1);
    public static ForgeTypeId Hertz => U(1); public static ForgeTypeId CyclesPerSecond => U(1); public static ForgeTypeId Seconds => U(1);
    public static ForgeTypeId Minutes => U(60); public static ForgeTypeId Hours => U(3600); public static ForgeTypeId Milliseconds => U(0.001);
    public static ForgeTypeId Kelvin => U(1); public static ForgeTypeId Celsius => U(1, 273.15);
    public static ForgeTypeId Fahrenheit => U(0.555555555555556, 459.67); public static ForgeTypeId Rankine => U(0.555555555555556);
    public static ForgeTypeId KelvinInterval => U(1); public static ForgeTypeId CelsiusInterval => U(1);
    public static ForgeTypeId FahrenheitInterval => U(0.555555555555556); public static ForgeTypeId RankineInterval => U(0.555555555555556);
    public static ForgeTypeId InverseDegreesCelsius => U(1); public static ForgeTypeId InverseDegreesFahrenheit => U(1.8);
    public static ForgeTypeId MicrometersPerMeterDegreeCelsius => U(1e-06); public static ForgeTypeId MicroinchesPerInchDegreeFahrenheit => U(1.8e-06);
    public static ForgeTypeId MetersPerSecond => U(3.28083989501312); public static ForgeTypeId FeetPerSecond => U(1);
    public static ForgeTypeId FeetPerMinute => U(0.0166666666666667); public static ForgeTypeId KilometersPerHour => U(0.911344415281423);
    public static ForgeTypeId MilesPerHour => U(1.46666666666667); public static ForgeTypeId CentimetersPerMinute => U(0.000546806649168854);
    public static ForgeTypeId MetersPerSecondSquared => U(3.28083989501312); public static ForgeTypeId FeetPerSecondSquared => U(1);
    public static ForgeTypeId InchesPerSecondSquared => U(0.0833333333333333);
    public static ForgeTypeId KilometersPerSecondSquared => U(3280.83989501312); public static ForgeTypeId MilesPerSecondSquared => U(5280);
    public static ForgeTypeId Kilograms => U(1); public static ForgeTypeId Tonnes => U(1000); public static ForgeTypeId PoundsMass => U(0.45359237);
    public static ForgeTypeId UsTonnesMass => U(907.18474); public static ForgeTypeId KilogramsPerMeter => U(0.3048);
    public static ForgeTypeId PoundsMassPerFoot => U(0.45359237); public static ForgeTypeId KilogramsPerSquareMeter => U(0.09290304);
    public static ForgeTypeId PoundsMassPerSquareFoot => U(0.45359237); public static ForgeTypeId KilogramsPerCubicMeter => U(0.028316846592);
    public static ForgeTypeId PoundsMassPerCubicFoot => U(0.45359237); public static ForgeTypeId PoundsMassPerCubicInch => U(783.80761536);
    public static ForgeTypeId PascalSeconds => U(0.3048); public static ForgeTypeId Centipoises => U(0.0003048);
    public static ForgeTypeId PoundsMassPerFootSecond => U(0.45359237); public static ForgeTypeId PoundsMassPerFootHour => U(0.000125997880555556);
    public static ForgeTypeId Newtons => U(3.28083989501312); public static ForgeTypeId Dekanewtons => U(32.8083989501312);
    public static ForgeTypeId Kilonewtons => U(3280.83989501312); public static ForgeTypeId Meganewtons => U(3280839.89501312);
    public static ForgeTypeId Kips => U(14593.9029372064); public static ForgeTypeId PoundsForce => U(14.5939029372064);
    public static ForgeTypeId TonnesForce => U(32174.0485564304); public static ForgeTypeId UsTonnesForce => U(29187.8058744127);
    public static ForgeTypeId NewtonsPerMeter => U(1);
    public static ForgeTypeId DekanewtonsPerMeter => U(10); public static ForgeTypeId KilonewtonsPerMeter => U(1000);
    public static ForgeTypeId MeganewtonsPerMeter => U(1000000); public static ForgeTypeId KipsPerFoot => U(14593.9029372064);
    public static ForgeTypeId KipsPerInch => U(175126.835246476); public static ForgeTypeId PoundsForcePerFoot => U(14.5939029372064);
    public static ForgeTypeId TonnesForcePerMeter => U(9806.65); public static ForgeTypeId KilogramsForcePerMeter => U(9.80665);
    public static ForgeTypeId Pascals => U(0.3048); public static ForgeTypeId NewtonsPerSquareMeter => U(0.3048);
    public static ForgeTypeId DekanewtonsPerSquareMeter => U(3.048); public static ForgeTypeId KilonewtonsPerSquareMeter => U(304.8);
    public static ForgeTypeId Kilopascals => U(304.8); public static ForgeTypeId MeganewtonsPerSquareMeter => U(304800);
    public static ForgeTypeId Megapascals => U(304800); public static ForgeTypeId NewtonsPerSquareMillimeter => U(304800);
    public static ForgeTypeId KilonewtonsPerSquareMillimeter => U(304800000); public static ForgeTypeId KilonewtonsPerSquareCentimeter => U(3048000);
    public static ForgeTypeId KipsPerSquareFoot => U(14593.9029372064); public static ForgeTypeId KipsPerSquareInch => U(2101522.02295772);
    public static ForgeTypeId PoundsForcePerSquareFoot => U(14.5939029372064); public static ForgeTypeId PoundsForcePerSquareInch => U(2101.52202295772);
    public static ForgeTypeId TonnesForcePerSquareMeter => U(2989.06692); public static ForgeTypeId Atmospheres => U(30883.86);
    public static ForgeTypeId Bars => U(30480); public static ForgeTypeId MillimetersOfMercury => U(40.636663684092);
    public static ForgeTypeId InchesOfMercury32DegreesFahrenheit => U(1032.171257472);
    public static ForgeTypeId InchesOfWater60DegreesFahrenheit => U(75.846432);
    public static ForgeTypeId FeetOfWater39_2DegreesFahrenheit => U(911.041104); public static ForgeTypeId PascalsPerMeter => U(0.09290304);
    public static ForgeTypeId InchesOfWater60DegreesFahrenheitPer100Feet => U(0.75846432);
    public static ForgeTypeId FeetOfWater39_2DegreesFahrenheitPer100Feet => U(9.11041104);
    public static ForgeTypeId KilonewtonsPerCubicMeter => U(92.90304); public static ForgeTypeId KipsPerCubicFoot => U(14593.9029372064);
    public static ForgeTypeId KipsPerCubicInch => U(25218264.2754926); public static ForgeTypeId PoundsForcePerCubicFoot => U(14.5939029372064);
    public static ForgeTypeId NewtonMeters => U(10.7639104167097); public static ForgeTypeId Joules => U(10.7639104167097);
    public static ForgeTypeId DekanewtonMeters => U(107.639104167097); public static ForgeTypeId KilonewtonMeters => U(10763.9104167097);
    public static ForgeTypeId Kilojoules => U(10763.9104167097); public static ForgeTypeId MeganewtonMeters => U(10763910.4167097);
    public static ForgeTypeId KipFeet => U(14593.9029372064); public static ForgeTypeId PoundForceFeet => U(14.5939029372064);
    public static ForgeTypeId TonneForceMeters => U(105557.902088026); public static ForgeTypeId KilogramForceMeters => U(105.557902088026);
    public static ForgeTypeId NewtonMetersPerMeter => U(3.28083989501312); public static ForgeTypeId DekanewtonMetersPerMeter => U(32.8083989501312);
    public static ForgeTypeId KilonewtonMetersPerMeter => U(3280.83989501312); public static ForgeTypeId MeganewtonMetersPerMeter => U(3280839.89501312);
    public static ForgeTypeId KipFeetPerFoot => U(14593.9029372064); public static ForgeTypeId PoundForceFeetPerFoot => U(14.5939029372064);
    public static ForgeTypeId TonneForceMetersPerMeter => U(32174.0485564304);
    public static ForgeTypeId KilogramForceMetersPerMeter => U(32.1740485564304);
    public static ForgeTypeId KilonewtonMetersPerDegree => U(616726.63793437); public static ForgeTypeId KipFeetPerDegree => U(836169.0449255);
    public static ForgeTypeId KilonewtonMetersPerDegreePerMeter => U(187978.279242396);
    public static ForgeTypeId KipFeetPerDegreePerFoot => U(836169.0449255); public static ForgeTypeId InverseKilonewtons => U(0.0003048);
    public static ForgeTypeId InverseKips => U(6.85217658567918e-05); public static ForgeTypeId MetersPerKilonewton => U(0.001);
    public static ForgeTypeId FeetPerKip => U(6.85217658567918e-05); public static ForgeTypeId SquareMetersPerKilonewton => U(0.00328083989501312);
    public static ForgeTypeId SquareFeetPerKip => U(6.85217658567918e-05); public static ForgeTypeId CubicMetersPerKilonewton => U(0.0107639104167097);
    public static ForgeTypeId CubicFeetPerKip => U(6.85217658567918e-05); public static ForgeTypeId Calories => U(45.0663401326803);
    public static ForgeTypeId Kilocalories => U(45066.3401326803); public static ForgeTypeId BritishThermalUnits => U(11356.526682227);
    public static ForgeTypeId Therms => U(1135652668.2227); public static ForgeTypeId KilowattHours => U(38750077.500155);
    public static ForgeTypeId Watts => U(10.7639104167097); public static ForgeTypeId VoltAmperes => U(10.7639104167097);
    public static ForgeTypeId Kilowatts => U(10763.9104167097); public static ForgeTypeId KilovoltAmperes => U(10763.9104167097);
    public static ForgeTypeId Horsepower => U(8026.6466154635); public static ForgeTypeId BritishThermalUnitsPerHour => U(3.15459074506305);
    public static ForgeTypeId BritishThermalUnitsPerSecond => U(11356.526682227); public static ForgeTypeId CaloriesPerSecond => U(45.0663401326803);
    public static ForgeTypeId KilocaloriesPerSecond => U(45066.3401326803); public static ForgeTypeId TonsOfRefrigeration => U(37855.0889407569);
    public static ForgeTypeId WattsPerSquareMeter => U(1); public static ForgeTypeId WattsPerSquareFoot => U(10.7639104167097);
    public static ForgeTypeId BritishThermalUnitsPerHourSquareFoot => U(3.15459074506305); public static ForgeTypeId WattsPerCubicMeter => U(0.3048);
    public static ForgeTypeId WattsPerCubicFoot => U(10.7639104167097);
    public static ForgeTypeId BritishThermalUnitsPerHourCubicFoot => U(3.15459074506305); public static ForgeTypeId WattsPerSquareMeterKelvin => U(1);
    public static ForgeTypeId BritishThermalUnitsPerHourSquareFootDegreeFahrenheit => U(5.67826334111349);
    public static ForgeTypeId BritishThermalUnitsPerSquareFootDegreeFahrenheit => U(20441.7480280086);
    public static ForgeTypeId WattsPerMeterKelvin => U(3.28083989501312);
    public static ForgeTypeId BritishThermalUnitsPerHourFootDegreeFahrenheit => U(5.67826334111349);
    public static ForgeTypeId SquareMeterKelvinsPerWatt => U(1);
    public static ForgeTypeId HourSquareFootDegreesFahrenheitPerBritishThermalUnit => U(0.176110183682306);
    public static ForgeTypeId JoulesPerKelvin => U(10.7639104167097); public static ForgeTypeId KilojoulesPerKelvin => U(10763.9104167097);
    public static ForgeTypeId JoulesPerKilogramDegreeCelsius => U(10.7639104167097);
    public static ForgeTypeId JoulesPerGramDegreeCelsius => U(10763.9104167097);
    public static ForgeTypeId BritishThermalUnitsPerPoundDegreeFahrenheit => U(45066.3401326803);
    public static ForgeTypeId JoulesPerGram => U(10763.9104167097); public static ForgeTypeId BritishThermalUnitsPerPound => U(25036.8556292668);
    public static ForgeTypeId LitersPerSecond => U(0.0353146667214886); public static ForgeTypeId LitersPerMinute => U(0.000588577778691476);
    public static ForgeTypeId LitersPerHour => U(9.80962964485794e-06); public static ForgeTypeId CubicMetersPerSecond => U(35.3146667214886);
    public static ForgeTypeId CubicMetersPerHour => U(0.00980962964485794); public static ForgeTypeId CubicFeetPerMinute => U(0.0166666666666667);
    public static ForgeTypeId CubicFeetPerHour => U(0.000277777777777778); public static ForgeTypeId UsGallonsPerMinute => U(0.00222800925925926);
    public static ForgeTypeId UsGallonsPerHour => U(3.7133487654321e-05); public static ForgeTypeId LitersPerSecondCubicMeter => U(0.001);
    public static ForgeTypeId CubicFeetPerMinuteCubicFoot => U(0.0166666666666667);
    public static ForgeTypeId LitersPerSecondSquareMeter => U(0.00328083989501312);
    public static ForgeTypeId CubicFeetPerMinuteSquareFoot => U(0.0166666666666667);
    public static ForgeTypeId LitersPerSecondKilowatt => U(3.28083989501312e-06);
    public static ForgeTypeId CubicFeetPerMinuteTonOfRefrigeration => U(4.40275459205761e-07);
    public static ForgeTypeId SquareMetersPerKilowatt => U(0.001); public static ForgeTypeId SquareFeetPerTonOfRefrigeration => U(2.64165275523456e-05);
    public static ForgeTypeId SquareFeetPer1000BritishThermalUnitsPerHour => U(0.000316998330628151); public static ForgeTypeId Amperes => U(1);
    public static ForgeTypeId Kiloamperes => U(1000); public static ForgeTypeId Milliamperes => U(0.001);
    public static ForgeTypeId Volts => U(10.7639104167097); public static ForgeTypeId Kilovolts => U(10763.9104167097);
    public static ForgeTypeId Millivolts => U(0.0107639104167097); public static ForgeTypeId OhmMeters => U(35.3146667214886);
    public static ForgeTypeId Lumens => U(1); public static ForgeTypeId Candelas => U(1); public static ForgeTypeId Lux => U(0.09290304);
    public static ForgeTypeId CandelasPerSquareMeter => U(0.09290304); public static ForgeTypeId LumensPerWatt => U(0.09290304);
    public static ForgeTypeId Footcandles => U(1); public static ForgeTypeId CandelasPerSquareFoot => U(1);
    public static ForgeTypeId Footlamberts => U(0.318309886183791); public static ForgeTypeId NanogramsPerPascalSecondSquareMeter => U(3.048e-13);
    public static ForgeTypeId GrainsPerHourSquareFootInchMercury => U(1.74386731774601e-11); public static ForgeTypeId General => U(1);
    public static ForgeTypeId Fixed => U(1); public static ForgeTypeId Currency => U(1); public static ForgeTypeId Custom => U(1);
    public static ForgeTypeId RatioTo1 => U(1); public static ForgeTypeId RiseDividedBy1Foot => U(1); public static ForgeTypeId RatioTo10 => U(0.1);
    public static ForgeTypeId RiseDividedBy10Feet => U(0.1); public static ForgeTypeId RatioTo12 => U(0.0833333333333333);
    public static ForgeTypeId RiseDividedBy12Inches => U(0.0833333333333333); public static ForgeTypeId RiseDividedBy120Inches => U(0.00833333333333333);
    public static ForgeTypeId RiseDividedBy1000Millimeters => U(0.001); public static ForgeTypeId PerMille => U(0.001);
    public static ForgeTypeId Percentage => U(0.01); public static ForgeTypeId SlopeDegrees => U(1); public static ForgeTypeId OneToRatio => U(1);
}

public static partial class SpecTypeId
{
    static ForgeTypeId S([CallerMemberName] string name = null) => new ForgeTypeId("autodesk.spec.aec:" + char.ToLower(name[0]) + name.Substring(1) + "-2.0.0");
    /// <summary>Metric and imperial display units of the specs whose values the project shows.</summary>
    internal static readonly Dictionary<ForgeTypeId, ForgeTypeId[]> DisplayUnits = new Dictionary<ForgeTypeId, ForgeTypeId[]>
    {
        [Length] = new[] { UnitTypeId.Millimeters, UnitTypeId.FeetFractionalInches },
        [Area] = new[] { UnitTypeId.SquareMeters, UnitTypeId.SquareFeet },
        [Volume] = new[] { UnitTypeId.CubicMeters, UnitTypeId.CubicFeet },
        [Angle] = new[] { UnitTypeId.Degrees, UnitTypeId.Degrees },
        [Slope] = new[] { UnitTypeId.Degrees, UnitTypeId.RiseDividedBy12Inches },
        [Number] = new[] { UnitTypeId.General, UnitTypeId.General },
        [Currency] = new[] { UnitTypeId.Currency, UnitTypeId.Currency },
        [Mass] = new[] { UnitTypeId.Kilograms, UnitTypeId.PoundsMass },
        [MassDensity] = new[] { UnitTypeId.KilogramsPerCubicMeter, UnitTypeId.PoundsMassPerCubicFoot },
        [ThermalConductivity] = new[] { UnitTypeId.WattsPerMeterKelvin, UnitTypeId.BritishThermalUnitsPerHourFootDegreeFahrenheit },
        [HeatTransferCoefficient] = new[] { UnitTypeId.WattsPerSquareMeterKelvin, UnitTypeId.BritishThermalUnitsPerHourSquareFootDegreeFahrenheit },
        [ThermalResistance] = new[] { UnitTypeId.SquareMeterKelvinsPerWatt, UnitTypeId.HourSquareFootDegreesFahrenheitPerBritishThermalUnit },
        [SpecificHeat] = new[] { UnitTypeId.JoulesPerKilogramDegreeCelsius, UnitTypeId.BritishThermalUnitsPerPoundDegreeFahrenheit },
        [Force] = new[] { UnitTypeId.Kilonewtons, UnitTypeId.Kips },
        [Stress] = new[] { UnitTypeId.Megapascals, UnitTypeId.KipsPerSquareInch },
    };
    public static ForgeTypeId Acceleration => S(); public static ForgeTypeId AirFlow => S(); public static ForgeTypeId AirFlowDensity => S();
    public static ForgeTypeId AirFlowDividedByCoolingLoad => S(); public static ForgeTypeId AirFlowDividedByVolume => S();
    public static ForgeTypeId Angle => S(); public static ForgeTypeId ApparentPower => S(); public static ForgeTypeId Area => S();
    public static ForgeTypeId AreaDividedByCoolingLoad => S(); public static ForgeTypeId AreaDividedByHeatingLoad => S();
    public static ForgeTypeId AreaForce => S(); public static ForgeTypeId AreaSpringCoefficient => S(); public static ForgeTypeId BarDiameter => S();
    public static ForgeTypeId CableTraySize => S(); public static ForgeTypeId ColorTemperature => S(); public static ForgeTypeId ConduitSize => S();
    public static ForgeTypeId CoolingLoad => S(); public static ForgeTypeId CoolingLoadDividedByArea => S();
    public static ForgeTypeId CoolingLoadDividedByVolume => S(); public static ForgeTypeId CrackWidth => S();
    public static ForgeTypeId CrossSection => S(); public static ForgeTypeId Currency => S(); public static ForgeTypeId Current => S();
    public static ForgeTypeId DemandFactor => S(); public static ForgeTypeId Displacement => S();
    public static ForgeTypeId DuctInsulationThickness => S(); public static ForgeTypeId DuctLiningThickness => S();
    public static ForgeTypeId DuctSize => S(); public static ForgeTypeId Efficacy => S(); public static ForgeTypeId ElectricalFrequency => S();
    public static ForgeTypeId ElectricalPotential => S(); public static ForgeTypeId ElectricalPower => S();
    public static ForgeTypeId ElectricalPowerDensity => S(); public static ForgeTypeId ElectricalResistivity => S();
    public static ForgeTypeId ElectricalTemperature => S(); public static ForgeTypeId ElectricalTemperatureDifference => S();
    public static ForgeTypeId Energy => S(); public static ForgeTypeId Factor => S(); public static ForgeTypeId Flow => S();
    public static ForgeTypeId Force => S(); public static ForgeTypeId ForceScale => S(); public static ForgeTypeId HeatGain => S();
    public static ForgeTypeId HeatTransferCoefficient => S(); public static ForgeTypeId HeatingLoad => S();
    public static ForgeTypeId HeatingLoadDividedByArea => S(); public static ForgeTypeId HeatingLoadDividedByVolume => S();
    public static ForgeTypeId HvacDensity => S(); public static ForgeTypeId HvacEnergy => S(); public static ForgeTypeId HvacFriction => S();
    public static ForgeTypeId HvacPower => S(); public static ForgeTypeId HvacPowerDensity => S(); public static ForgeTypeId HvacPressure => S();
    public static ForgeTypeId HvacRoughness => S(); public static ForgeTypeId HvacSlope => S(); public static ForgeTypeId HvacTemperature => S();
    public static ForgeTypeId HvacTemperatureDifference => S(); public static ForgeTypeId HvacVelocity => S();
    public static ForgeTypeId HvacViscosity => S(); public static ForgeTypeId Illuminance => S(); public static ForgeTypeId Length => S();
    public static ForgeTypeId LinearForce => S(); public static ForgeTypeId LinearForceScale => S(); public static ForgeTypeId LinearMoment => S();
    public static ForgeTypeId Luminance => S(); public static ForgeTypeId LuminousFlux => S(); public static ForgeTypeId LuminousIntensity => S();
    public static ForgeTypeId Mass => S(); public static ForgeTypeId MassDensity => S(); public static ForgeTypeId MassPerUnitArea => S();
    public static ForgeTypeId MassPerUnitLength => S(); public static ForgeTypeId Moment => S(); public static ForgeTypeId MomentOfInertia => S();
    public static ForgeTypeId Number => S(); public static ForgeTypeId Period => S(); public static ForgeTypeId Permeability => S();
    public static ForgeTypeId PipeDimension => S(); public static ForgeTypeId PipeInsulationThickness => S();
    public static ForgeTypeId PipeMassPerUnitLength => S(); public static ForgeTypeId PipeSize => S(); public static ForgeTypeId PipingDensity => S();
    public static ForgeTypeId PipingFriction => S(); public static ForgeTypeId PipingMass => S(); public static ForgeTypeId PipingPressure => S();
    public static ForgeTypeId PipingRoughness => S(); public static ForgeTypeId PipingSlope => S(); public static ForgeTypeId PipingTemperature => S();
    public static ForgeTypeId PipingTemperatureDifference => S(); public static ForgeTypeId PipingVelocity => S();
    public static ForgeTypeId PipingViscosity => S(); public static ForgeTypeId PipingVolume => S(); public static ForgeTypeId Pulsation => S();
    public static ForgeTypeId ReinforcementArea => S(); public static ForgeTypeId ReinforcementAreaPerUnitLength => S();
    public static ForgeTypeId ReinforcementCover => S(); public static ForgeTypeId ReinforcementLength => S();
    public static ForgeTypeId ReinforcementSpacing => S(); public static ForgeTypeId ReinforcementVolume => S();
    public static ForgeTypeId Rotation => S(); public static ForgeTypeId SectionArea => S(); public static ForgeTypeId SectionDimension => S();
    public static ForgeTypeId SectionModulus => S(); public static ForgeTypeId SectionProperty => S(); public static ForgeTypeId Slope => S();
    public static ForgeTypeId SpecificHeat => S(); public static ForgeTypeId SpecificHeatOfVaporization => S(); public static ForgeTypeId Speed => S();
    public static ForgeTypeId Stationing => S(); public static ForgeTypeId Stress => S(); public static ForgeTypeId StructuralFrequency => S();
    public static ForgeTypeId StructuralVelocity => S(); public static ForgeTypeId SurfaceAreaPerUnitLength => S();
    public static ForgeTypeId ThermalConductivity => S(); public static ForgeTypeId ThermalExpansionCoefficient => S();
    public static ForgeTypeId ThermalMass => S(); public static ForgeTypeId ThermalResistance => S(); public static ForgeTypeId Time => S();
    public static ForgeTypeId UnitWeight => S(); public static ForgeTypeId Volume => S(); public static ForgeTypeId WarpingConstant => S();
    public static ForgeTypeId Wattage => S(); public static ForgeTypeId Weight => S(); public static ForgeTypeId WeightPerUnitLength => S();
    public static ForgeTypeId WireDiameter => S();
    public static partial class String
    {
        public static ForgeTypeId Text => new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
        public static ForgeTypeId MultilineText => new ForgeTypeId("autodesk.spec.string:multilineText-2.0.0");
        public static ForgeTypeId Url => new ForgeTypeId("autodesk.spec.string:url-2.0.0");
    }
    public static partial class Int
    {
        public static ForgeTypeId Integer => new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
        public static ForgeTypeId NumberOfPoles => new ForgeTypeId("autodesk.spec.aec.electrical:numberOfPoles-2.0.0");
    }
    public static partial class Boolean
    {
        public static ForgeTypeId YesNo => new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
    }
    public static partial class Reference
    {
        public static ForgeTypeId Material => new ForgeTypeId("autodesk.revit.category.family:materials-1.0.0");
        public static ForgeTypeId Image => new ForgeTypeId("autodesk.revit.category.family:rasterImages-1.0.0");
        public static ForgeTypeId LoadClassification => new ForgeTypeId("autodesk.revit.category.family:electricalLoadClassifications-1.0.0");
    }
}

public static partial class GroupTypeId
{
    static ForgeTypeId G([CallerMemberName] string name = null) => new ForgeTypeId("autodesk.parameter.group:" + char.ToLower(name[0]) + name.Substring(1) + "-1.0.0");
    public static ForgeTypeId AdskModelProperties => G(); public static ForgeTypeId AlternateUnits => G();
    public static ForgeTypeId AnalysisResults => G(); public static ForgeTypeId AnalyticalAlignment => G();
    public static ForgeTypeId AnalyticalModel => G(); public static ForgeTypeId AnalyticalProperties => G(); public static ForgeTypeId Area => G();
    public static ForgeTypeId ConceptualEnergyData => G(); public static ForgeTypeId ConceptualEnergyDataBuildingServices => G();
    public static ForgeTypeId Constraints => G(); public static ForgeTypeId Construction => G();
    public static ForgeTypeId ContinuousrailBeginBottomExtension => G(); public static ForgeTypeId ContinuousrailEndTopExtension => G();
    public static ForgeTypeId CouplerArray => G(); public static ForgeTypeId CurtainGrid => G(); public static ForgeTypeId CurtainGridHoriz => G();
    public static ForgeTypeId CurtainGridU => G(); public static ForgeTypeId CurtainGridV => G(); public static ForgeTypeId CurtainGridVert => G();
    public static ForgeTypeId CurtainGridn1 => G(); public static ForgeTypeId CurtainGridn2 => G(); public static ForgeTypeId CurtainMullionHoriz => G();
    public static ForgeTypeId CurtainMullionVert => G(); public static ForgeTypeId CurtainMullionn1 => G();
    public static ForgeTypeId CurtainMullionn2 => G(); public static ForgeTypeId Data => G(); public static ForgeTypeId Display => G();
    public static ForgeTypeId DivisionGeometry => G(); public static ForgeTypeId Electrical => G(); public static ForgeTypeId ElectricalAnalysis => G();
    public static ForgeTypeId ElectricalCircuiting => G(); public static ForgeTypeId ElectricalEngineering => G();
    public static ForgeTypeId ElectricalLighting => G(); public static ForgeTypeId ElectricalLoads => G();
    public static ForgeTypeId EnergyAnalysis => G(); public static ForgeTypeId EnergyAnalysisAdvanced => G();
    public static ForgeTypeId EnergyAnalysisBldgConsMtlThermalProps => G(); public static ForgeTypeId EnergyAnalysisBuildingData => G();
    public static ForgeTypeId EnergyAnalysisConceptualModel => G(); public static ForgeTypeId EnergyAnalysisDetailedAndConceptualModels => G();
    public static ForgeTypeId EnergyAnalysisDetailedModel => G(); public static ForgeTypeId EnergyAnalysisRoomSpaceData => G();
    public static ForgeTypeId FabricationProductData => G(); public static ForgeTypeId FireProtection => G(); public static ForgeTypeId Fitting => G();
    public static ForgeTypeId Flexible => G(); public static ForgeTypeId Forces => G(); public static ForgeTypeId General => G();
    public static ForgeTypeId GeoLocation => G(); public static ForgeTypeId Geometry => G(); public static ForgeTypeId GeometryPositioning => G();
    public static ForgeTypeId Graphics => G(); public static ForgeTypeId GreenBuilding => G(); public static ForgeTypeId IdentityData => G();
    public static ForgeTypeId Ifc => G(); public static ForgeTypeId Insulation => G(); public static ForgeTypeId Length => G();
    public static ForgeTypeId LightPhotometrics => G(); public static ForgeTypeId Lining => G(); public static ForgeTypeId Materials => G();
    public static ForgeTypeId Mechanical => G(); public static ForgeTypeId MechanicalAirflow => G(); public static ForgeTypeId MechanicalLoads => G();
    public static ForgeTypeId Moments => G(); public static ForgeTypeId Nodes => G(); public static ForgeTypeId OverallLegend => G();
    public static ForgeTypeId Pattern => G(); public static ForgeTypeId PatternApplication => G(); public static ForgeTypeId Phasing => G();
    public static ForgeTypeId Plumbing => G(); public static ForgeTypeId PrimaryEnd => G(); public static ForgeTypeId PrimaryUnits => G();
    public static ForgeTypeId Profile => G(); public static ForgeTypeId Profilen1 => G(); public static ForgeTypeId Profilen2 => G();
    public static ForgeTypeId RailingSystemFamilyHandrails => G(); public static ForgeTypeId RailingSystemFamilySegmentPattern => G();
    public static ForgeTypeId RailingSystemFamilyTopRail => G(); public static ForgeTypeId RailingSystemSecondaryFamilyHandrails => G();
    public static ForgeTypeId RailingSystemSegmentPatternRemainder => G(); public static ForgeTypeId RailingSystemSegmentPatternRepeat => G();
    public static ForgeTypeId RailingSystemSegmentPosts => G(); public static ForgeTypeId RailingSystemSegmentUGrid => G();
    public static ForgeTypeId RailingSystemSegmentVGrid => G(); public static ForgeTypeId RebarArray => G();
    public static ForgeTypeId RebarSystemLayers => G(); public static ForgeTypeId Reference => G(); public static ForgeTypeId ReleasesMemberForces => G();
    public static ForgeTypeId RotationAbout => G(); public static ForgeTypeId RouteAnalysis => G(); public static ForgeTypeId SecondaryEnd => G();
    public static ForgeTypeId SegmentsFittings => G(); public static ForgeTypeId SlabShapeEdit => G();
    public static ForgeTypeId SplitProfileDimensions => G(); public static ForgeTypeId StairRisers => G();
    public static ForgeTypeId StairStringers => G(); public static ForgeTypeId StairTreads => G(); public static ForgeTypeId StairsCalculatorRules => G();
    public static ForgeTypeId StairsOpenEndConnection => G(); public static ForgeTypeId StairsSupports => G();
    public static ForgeTypeId StairsTreadsRisers => G(); public static ForgeTypeId StairsWinders => G(); public static ForgeTypeId Structural => G();
    public static ForgeTypeId StructuralAnalysis => G(); public static ForgeTypeId StructuralSectionGeometry => G();
    public static ForgeTypeId Support => G(); public static ForgeTypeId SystemtypeRisedrop => G(); public static ForgeTypeId Termination => G();
    public static ForgeTypeId Text => G(); public static ForgeTypeId Title => G(); public static ForgeTypeId TranslationIn => G();
    public static ForgeTypeId TrussFamilyBottomChord => G(); public static ForgeTypeId TrussFamilyDiagWeb => G();
    public static ForgeTypeId TrussFamilyTopChord => G(); public static ForgeTypeId TrussFamilyVertWeb => G(); public static ForgeTypeId Underlay => G();
    public static ForgeTypeId ViewCamera => G(); public static ForgeTypeId ViewExtents => G(); public static ForgeTypeId Visibility => G();
    public static ForgeTypeId WallCrossSectionDefinition => G();
}

public static partial class UnitUtils
{
    static double[] Factor(ForgeTypeId unit)
    {
        if (unit != null && UnitTypeId.Factors.TryGetValue(unit.TypeId, out var f)) return f;
        throw new Autodesk.Revit.Exceptions.ArgumentException("unitTypeId is not a measurable unit.");
    }
    public static bool IsUnit(ForgeTypeId unitTypeId) => unitTypeId != null && UnitTypeId.Factors.ContainsKey(unitTypeId.TypeId);
    public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId)
    {
        if (unitTypeId == UnitTypeId.SlopeDegrees) return Math.Tan(value * Math.PI / 180);
        if (unitTypeId == UnitTypeId.OneToRatio) return 1 / value;
        var f = Factor(unitTypeId);
        return (value + f[1]) * f[0];
    }
    public static double ConvertFromInternalUnits(double value, ForgeTypeId unitTypeId)
    {
        if (unitTypeId == UnitTypeId.SlopeDegrees) return Math.Atan(value) * 180 / Math.PI;
        if (unitTypeId == UnitTypeId.OneToRatio) return 1 / value;
        var f = Factor(unitTypeId);
        return value / f[0] - f[1];
    }
}

public partial class FormatOptions
{
    readonly ForgeTypeId unit;
    /// <summary>
    /// Accuracy is fixed when the options are made here: 1 for millimetres, 1/256 for
    /// feet-and-inches, 0.01 otherwise. Revit's FormatOptions lets Accuracy be set afterwards.
    /// </summary>
    public FormatOptions(ForgeTypeId unitTypeId) { unit = unitTypeId; Accuracy = DefaultAccuracy(unitTypeId); }
    public double Accuracy { get; }
    public ForgeTypeId GetUnitTypeId() => unit;
    internal static double DefaultAccuracy(ForgeTypeId unit) =>
        unit == UnitTypeId.Millimeters ? 1 : unit == UnitTypeId.FeetFractionalInches || unit == UnitTypeId.FractionalInches ? 1.0 / 256 : 0.01;
}

public partial class Units
{
    public Units(UnitSystem unitSystem) { UnitSystem = unitSystem; }
    public Units(Units other) { UnitSystem = other.UnitSystem; }
    internal UnitSystem UnitSystem { get; }
    /// <summary>The project's display unit of a spec: its metric or imperial default.</summary>
    public FormatOptions GetFormatOptions(ForgeTypeId specTypeId) =>
        new FormatOptions(SpecTypeId.DisplayUnits.TryGetValue(specTypeId, out var u) ? u[(int)UnitSystem] : UnitTypeId.General);
}

public static partial class UnitFormatUtils
{
    /// <summary>
    /// forEditing is ignored, and the result never carries a unit symbol or digit grouping. Revit
    /// applies the spec's full format options, and the string it gives for editing can differ from
    /// the one for display.
    /// </summary>
    public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing)
    {
        var o = units.GetFormatOptions(specTypeId);
        var unit = o.GetUnitTypeId();
        double v = UnitUtils.IsUnit(unit) ? UnitUtils.ConvertFromInternalUnits(value, unit) : value;
        if (unit == UnitTypeId.FeetFractionalInches)
        {
            // Feet-and-inches values are rounded to 1/8 inch whatever the Accuracy says, and the
            // inches are printed as decimals where Revit prints fractions. For example, 1.5 ft
            // gives round(1.5*96)/8 = 18 in, which is 1 ft, so the result is 1' - 6". Likewise
            // 0.0520833 ft gives round(5.0)/8 = 0.625 in and the result 0' - 0.625", where Revit
            // shows the inches as 5/8.
            var inches = Math.Round(v * 12 * 8) / 8;
            var ft = Math.Floor(inches / 12);
            return ft.ToString(CultureInfo.InvariantCulture) + "' - " + (inches - ft * 12).ToString(CultureInfo.InvariantCulture) + "\"";
        }
        var acc = o.Accuracy > 0 ? o.Accuracy : 0.01;
        v = Math.Round(v / acc) * acc;
        int decimals = Math.Max(0, (int)Math.Ceiling(-Math.Log10(acc) - 1e-9));
        return v.ToString("F" + decimals, CultureInfo.InvariantCulture);
    }
}

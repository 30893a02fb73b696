// Stand-in for Revit 2024's API (Autodesk.Revit.DB units: ForgeTypeId, UnitTypeId, SpecTypeId, GroupTypeId, UnitUtils, Units, FormatOptions): in-memory, only the members this project calls. See README.
// Internal units are Revit's: feet, kilograms, seconds, amperes, kelvins, candelas, radians. Each unit is kept as
// "internal value of one unit" (+ an offset for temperatures), so conversions are exact, not canned.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public partial class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() { TypeId = ""; }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
        public string TypeId { get; }
        public bool Empty() => TypeId.Length == 0;
        public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    public enum UnitSystem { Metric = 0, Imperial = 1 }
    public enum DisplayUnit { IMPERIAL = 0, METRIC = 1 }

    public static partial class UnitTypeId
    {
        internal static readonly Dictionary<string, double[]> Factors = new Dictionary<string, double[]>();
        static ForgeTypeId U(string name, double factor, double offset = 0)
        {
            var id = new ForgeTypeId("autodesk.unit.unit:" + name + "-1.0.1");
            Factors[id.TypeId] = new[] { factor, offset };
            return id;
        }
        public static ForgeTypeId Meters { get; } = U("meters", 3.28083989501312);
        public static ForgeTypeId StationingMeters { get; } = U("stationingMeters", 3.28083989501312);
        public static ForgeTypeId MetersCentimeters { get; } = U("metersCentimeters", 3.28083989501312);
        public static ForgeTypeId Decimeters { get; } = U("decimeters", 0.328083989501312);
        public static ForgeTypeId Centimeters { get; } = U("centimeters", 0.0328083989501312);
        public static ForgeTypeId Millimeters { get; } = U("millimeters", 0.00328083989501312);
        public static ForgeTypeId Feet { get; } = U("feet", 1);
        public static ForgeTypeId StationingFeet { get; } = U("stationingFeet", 1);
        public static ForgeTypeId FeetFractionalInches { get; } = U("feetFractionalInches", 1);
        public static ForgeTypeId Inches { get; } = U("inches", 0.0833333333333333);
        public static ForgeTypeId FractionalInches { get; } = U("fractionalInches", 0.0833333333333333);
        public static ForgeTypeId SquareMeters { get; } = U("squareMeters", 10.7639104167097);
        public static ForgeTypeId SquareCentimeters { get; } = U("squareCentimeters", 0.00107639104167097);
        public static ForgeTypeId SquareMillimeters { get; } = U("squareMillimeters", 1.07639104167097e-05);
        public static ForgeTypeId SquareFeet { get; } = U("squareFeet", 1);
        public static ForgeTypeId SquareInches { get; } = U("squareInches", 0.00694444444444444);
        public static ForgeTypeId Acres { get; } = U("acres", 43560);
        public static ForgeTypeId Hectares { get; } = U("hectares", 107639.104167097);
        public static ForgeTypeId CubicMeters { get; } = U("cubicMeters", 35.3146667214886);
        public static ForgeTypeId CubicCentimeters { get; } = U("cubicCentimeters", 3.53146667214886e-05);
        public static ForgeTypeId CubicMillimeters { get; } = U("cubicMillimeters", 3.53146667214886e-08);
        public static ForgeTypeId CubicFeet { get; } = U("cubicFeet", 1);
        public static ForgeTypeId CubicInches { get; } = U("cubicInches", 0.000578703703703704);
        public static ForgeTypeId CubicYards { get; } = U("cubicYards", 27);
        public static ForgeTypeId Liters { get; } = U("liters", 0.0353146667214886);
        public static ForgeTypeId UsGallons { get; } = U("usGallons", 0.133680555555556);
        public static ForgeTypeId MetersToTheFourthPower { get; } = U("metersToTheFourthPower", 115.861767458952);
        public static ForgeTypeId CentimetersToTheFourthPower { get; } = U("centimetersToTheFourthPower", 1.15861767458952e-06);
        public static ForgeTypeId MillimetersToTheFourthPower { get; } = U("millimetersToTheFourthPower", 1.15861767458952e-10);
        public static ForgeTypeId InchesToTheFourthPower { get; } = U("inchesToTheFourthPower", 4.82253086419753e-05);
        public static ForgeTypeId FeetToTheFourthPower { get; } = U("feetToTheFourthPower", 1);
        public static ForgeTypeId MetersToTheSixthPower { get; } = U("metersToTheSixthPower", 1247.12568564981);
        public static ForgeTypeId CentimetersToTheSixthPower { get; } = U("centimetersToTheSixthPower", 1.24712568564981e-09);
        public static ForgeTypeId MillimetersToTheSixthPower { get; } = U("millimetersToTheSixthPower", 1.24712568564981e-15);
        public static ForgeTypeId InchesToTheSixthPower { get; } = U("inchesToTheSixthPower", 3.34897976680384e-07);
        public static ForgeTypeId FeetToTheSixthPower { get; } = U("feetToTheSixthPower", 1);
        public static ForgeTypeId SquareMetersPerMeter { get; } = U("squareMetersPerMeter", 3.28083989501312);
        public static ForgeTypeId SquareCentimetersPerMeter { get; } = U("squareCentimetersPerMeter", 0.000328083989501312);
        public static ForgeTypeId SquareMillimetersPerMeter { get; } = U("squareMillimetersPerMeter", 3.28083989501312e-06);
        public static ForgeTypeId SquareInchesPerFoot { get; } = U("squareInchesPerFoot", 0.00694444444444444);
        public static ForgeTypeId SquareFeetPerFoot { get; } = U("squareFeetPerFoot", 1);
        public static ForgeTypeId Radians { get; } = U("radians", 1);
        public static ForgeTypeId Degrees { get; } = U("degrees", 0.0174532925199433);
        public static ForgeTypeId Gradians { get; } = U("gradians", 0.015707963267949);
        public static ForgeTypeId RadiansPerSecond { get; } = U("radiansPerSecond", 1);
        public static ForgeTypeId Hertz { get; } = U("hertz", 1);
        public static ForgeTypeId CyclesPerSecond { get; } = U("cyclesPerSecond", 1);
        public static ForgeTypeId Seconds { get; } = U("seconds", 1);
        public static ForgeTypeId Minutes { get; } = U("minutes", 60);
        public static ForgeTypeId Hours { get; } = U("hours", 3600);
        public static ForgeTypeId Milliseconds { get; } = U("milliseconds", 0.001);
        public static ForgeTypeId Kelvin { get; } = U("kelvin", 1);
        public static ForgeTypeId Celsius { get; } = U("celsius", 1, 273.15);
        public static ForgeTypeId Fahrenheit { get; } = U("fahrenheit", 0.555555555555556, 459.67);
        public static ForgeTypeId Rankine { get; } = U("rankine", 0.555555555555556);
        public static ForgeTypeId KelvinInterval { get; } = U("kelvinInterval", 1);
        public static ForgeTypeId CelsiusInterval { get; } = U("celsiusInterval", 1);
        public static ForgeTypeId FahrenheitInterval { get; } = U("fahrenheitInterval", 0.555555555555556);
        public static ForgeTypeId RankineInterval { get; } = U("rankineInterval", 0.555555555555556);
        public static ForgeTypeId InverseDegreesCelsius { get; } = U("inverseDegreesCelsius", 1);
        public static ForgeTypeId InverseDegreesFahrenheit { get; } = U("inverseDegreesFahrenheit", 1.8);
        public static ForgeTypeId MicrometersPerMeterDegreeCelsius { get; } = U("micrometersPerMeterDegreeCelsius", 1e-06);
        public static ForgeTypeId MicroinchesPerInchDegreeFahrenheit { get; } = U("microinchesPerInchDegreeFahrenheit", 1.8e-06);
        public static ForgeTypeId MetersPerSecond { get; } = U("metersPerSecond", 3.28083989501312);
        public static ForgeTypeId FeetPerSecond { get; } = U("feetPerSecond", 1);
        public static ForgeTypeId FeetPerMinute { get; } = U("feetPerMinute", 0.0166666666666667);
        public static ForgeTypeId KilometersPerHour { get; } = U("kilometersPerHour", 0.911344415281423);
        public static ForgeTypeId MilesPerHour { get; } = U("milesPerHour", 1.46666666666667);
        public static ForgeTypeId CentimetersPerMinute { get; } = U("centimetersPerMinute", 0.000546806649168854);
        public static ForgeTypeId MetersPerSecondSquared { get; } = U("metersPerSecondSquared", 3.28083989501312);
        public static ForgeTypeId FeetPerSecondSquared { get; } = U("feetPerSecondSquared", 1);
        public static ForgeTypeId InchesPerSecondSquared { get; } = U("inchesPerSecondSquared", 0.0833333333333333);
        public static ForgeTypeId KilometersPerSecondSquared { get; } = U("kilometersPerSecondSquared", 3280.83989501312);
        public static ForgeTypeId MilesPerSecondSquared { get; } = U("milesPerSecondSquared", 5280);
        public static ForgeTypeId Kilograms { get; } = U("kilograms", 1);
        public static ForgeTypeId Tonnes { get; } = U("tonnes", 1000);
        public static ForgeTypeId PoundsMass { get; } = U("poundsMass", 0.45359237);
        public static ForgeTypeId UsTonnesMass { get; } = U("usTonnesMass", 907.18474);
        public static ForgeTypeId KilogramsPerMeter { get; } = U("kilogramsPerMeter", 0.3048);
        public static ForgeTypeId PoundsMassPerFoot { get; } = U("poundsMassPerFoot", 0.45359237);
        public static ForgeTypeId KilogramsPerSquareMeter { get; } = U("kilogramsPerSquareMeter", 0.09290304);
        public static ForgeTypeId PoundsMassPerSquareFoot { get; } = U("poundsMassPerSquareFoot", 0.45359237);
        public static ForgeTypeId KilogramsPerCubicMeter { get; } = U("kilogramsPerCubicMeter", 0.028316846592);
        public static ForgeTypeId PoundsMassPerCubicFoot { get; } = U("poundsMassPerCubicFoot", 0.45359237);
        public static ForgeTypeId PoundsMassPerCubicInch { get; } = U("poundsMassPerCubicInch", 783.80761536);
        public static ForgeTypeId PascalSeconds { get; } = U("pascalSeconds", 0.3048);
        public static ForgeTypeId Centipoises { get; } = U("centipoises", 0.0003048);
        public static ForgeTypeId PoundsMassPerFootSecond { get; } = U("poundsMassPerFootSecond", 0.45359237);
        public static ForgeTypeId PoundsMassPerFootHour { get; } = U("poundsMassPerFootHour", 0.000125997880555556);
        public static ForgeTypeId Newtons { get; } = U("newtons", 3.28083989501312);
        public static ForgeTypeId Dekanewtons { get; } = U("dekanewtons", 32.8083989501312);
        public static ForgeTypeId Kilonewtons { get; } = U("kilonewtons", 3280.83989501312);
        public static ForgeTypeId Meganewtons { get; } = U("meganewtons", 3280839.89501312);
        public static ForgeTypeId Kips { get; } = U("kips", 14593.9029372064);
        public static ForgeTypeId PoundsForce { get; } = U("poundsForce", 14.5939029372064);
        public static ForgeTypeId TonnesForce { get; } = U("tonnesForce", 32174.0485564304);
        public static ForgeTypeId UsTonnesForce { get; } = U("usTonnesForce", 29187.8058744127);
        public static ForgeTypeId KilogramsForce { get; } = U("kilogramsForce", 32.1740485564304);
        public static ForgeTypeId NewtonsPerMeter { get; } = U("newtonsPerMeter", 1);
        public static ForgeTypeId DekanewtonsPerMeter { get; } = U("dekanewtonsPerMeter", 10);
        public static ForgeTypeId KilonewtonsPerMeter { get; } = U("kilonewtonsPerMeter", 1000);
        public static ForgeTypeId MeganewtonsPerMeter { get; } = U("meganewtonsPerMeter", 1000000);
        public static ForgeTypeId KipsPerFoot { get; } = U("kipsPerFoot", 14593.9029372064);
        public static ForgeTypeId KipsPerInch { get; } = U("kipsPerInch", 175126.835246476);
        public static ForgeTypeId PoundsForcePerFoot { get; } = U("poundsForcePerFoot", 14.5939029372064);
        public static ForgeTypeId TonnesForcePerMeter { get; } = U("tonnesForcePerMeter", 9806.65);
        public static ForgeTypeId KilogramsForcePerMeter { get; } = U("kilogramsForcePerMeter", 9.80665);
        public static ForgeTypeId Pascals { get; } = U("pascals", 0.3048);
        public static ForgeTypeId NewtonsPerSquareMeter { get; } = U("newtonsPerSquareMeter", 0.3048);
        public static ForgeTypeId DekanewtonsPerSquareMeter { get; } = U("dekanewtonsPerSquareMeter", 3.048);
        public static ForgeTypeId KilonewtonsPerSquareMeter { get; } = U("kilonewtonsPerSquareMeter", 304.8);
        public static ForgeTypeId Kilopascals { get; } = U("kilopascals", 304.8);
        public static ForgeTypeId MeganewtonsPerSquareMeter { get; } = U("meganewtonsPerSquareMeter", 304800);
        public static ForgeTypeId Megapascals { get; } = U("megapascals", 304800);
        public static ForgeTypeId NewtonsPerSquareMillimeter { get; } = U("newtonsPerSquareMillimeter", 304800);
        public static ForgeTypeId KilonewtonsPerSquareMillimeter { get; } = U("kilonewtonsPerSquareMillimeter", 304800000);
        public static ForgeTypeId KilonewtonsPerSquareCentimeter { get; } = U("kilonewtonsPerSquareCentimeter", 3048000);
        public static ForgeTypeId KipsPerSquareFoot { get; } = U("kipsPerSquareFoot", 14593.9029372064);
        public static ForgeTypeId KipsPerSquareInch { get; } = U("kipsPerSquareInch", 2101522.02295772);
        public static ForgeTypeId PoundsForcePerSquareFoot { get; } = U("poundsForcePerSquareFoot", 14.5939029372064);
        public static ForgeTypeId PoundsForcePerSquareInch { get; } = U("poundsForcePerSquareInch", 2101.52202295772);
        public static ForgeTypeId TonnesForcePerSquareMeter { get; } = U("tonnesForcePerSquareMeter", 2989.06692);
        public static ForgeTypeId Atmospheres { get; } = U("atmospheres", 30883.86);
        public static ForgeTypeId Bars { get; } = U("bars", 30480);
        public static ForgeTypeId MillimetersOfMercury { get; } = U("millimetersOfMercury", 40.636663684092);
        public static ForgeTypeId InchesOfMercury32DegreesFahrenheit { get; } = U("inchesOfMercury32DegreesFahrenheit", 1032.171257472);
        public static ForgeTypeId InchesOfWater60DegreesFahrenheit { get; } = U("inchesOfWater60DegreesFahrenheit", 75.846432);
        public static ForgeTypeId FeetOfWater39_2DegreesFahrenheit { get; } = U("feetOfWater39_2DegreesFahrenheit", 911.041104);
        public static ForgeTypeId PascalsPerMeter { get; } = U("pascalsPerMeter", 0.09290304);
        public static ForgeTypeId InchesOfWater60DegreesFahrenheitPer100Feet { get; } = U("inchesOfWater60DegreesFahrenheitPer100Feet", 0.75846432);
        public static ForgeTypeId FeetOfWater39_2DegreesFahrenheitPer100Feet { get; } = U("feetOfWater39_2DegreesFahrenheitPer100Feet", 9.11041104);
        public static ForgeTypeId KilonewtonsPerCubicMeter { get; } = U("kilonewtonsPerCubicMeter", 92.90304);
        public static ForgeTypeId KipsPerCubicFoot { get; } = U("kipsPerCubicFoot", 14593.9029372064);
        public static ForgeTypeId KipsPerCubicInch { get; } = U("kipsPerCubicInch", 25218264.2754926);
        public static ForgeTypeId PoundsForcePerCubicFoot { get; } = U("poundsForcePerCubicFoot", 14.5939029372064);
        public static ForgeTypeId NewtonMeters { get; } = U("newtonMeters", 10.7639104167097);
        public static ForgeTypeId Joules { get; } = U("joules", 10.7639104167097);
        public static ForgeTypeId DekanewtonMeters { get; } = U("dekanewtonMeters", 107.639104167097);
        public static ForgeTypeId KilonewtonMeters { get; } = U("kilonewtonMeters", 10763.9104167097);
        public static ForgeTypeId Kilojoules { get; } = U("kilojoules", 10763.9104167097);
        public static ForgeTypeId MeganewtonMeters { get; } = U("meganewtonMeters", 10763910.4167097);
        public static ForgeTypeId KipFeet { get; } = U("kipFeet", 14593.9029372064);
        public static ForgeTypeId PoundForceFeet { get; } = U("poundForceFeet", 14.5939029372064);
        public static ForgeTypeId TonneForceMeters { get; } = U("tonneForceMeters", 105557.902088026);
        public static ForgeTypeId KilogramForceMeters { get; } = U("kilogramForceMeters", 105.557902088026);
        public static ForgeTypeId NewtonMetersPerMeter { get; } = U("newtonMetersPerMeter", 3.28083989501312);
        public static ForgeTypeId DekanewtonMetersPerMeter { get; } = U("dekanewtonMetersPerMeter", 32.8083989501312);
        public static ForgeTypeId KilonewtonMetersPerMeter { get; } = U("kilonewtonMetersPerMeter", 3280.83989501312);
        public static ForgeTypeId MeganewtonMetersPerMeter { get; } = U("meganewtonMetersPerMeter", 3280839.89501312);
        public static ForgeTypeId KipFeetPerFoot { get; } = U("kipFeetPerFoot", 14593.9029372064);
        public static ForgeTypeId PoundForceFeetPerFoot { get; } = U("poundForceFeetPerFoot", 14.5939029372064);
        public static ForgeTypeId TonneForceMetersPerMeter { get; } = U("tonneForceMetersPerMeter", 32174.0485564304);
        public static ForgeTypeId KilogramForceMetersPerMeter { get; } = U("kilogramForceMetersPerMeter", 32.1740485564304);
        public static ForgeTypeId KilonewtonMetersPerDegree { get; } = U("kilonewtonMetersPerDegree", 616726.63793437);
        public static ForgeTypeId KipFeetPerDegree { get; } = U("kipFeetPerDegree", 836169.0449255);
        public static ForgeTypeId KilonewtonMetersPerDegreePerMeter { get; } = U("kilonewtonMetersPerDegreePerMeter", 187978.279242396);
        public static ForgeTypeId KipFeetPerDegreePerFoot { get; } = U("kipFeetPerDegreePerFoot", 836169.0449255);
        public static ForgeTypeId InverseKilonewtons { get; } = U("inverseKilonewtons", 0.0003048);
        public static ForgeTypeId InverseKips { get; } = U("inverseKips", 6.85217658567918e-05);
        public static ForgeTypeId MetersPerKilonewton { get; } = U("metersPerKilonewton", 0.001);
        public static ForgeTypeId FeetPerKip { get; } = U("feetPerKip", 6.85217658567918e-05);
        public static ForgeTypeId SquareMetersPerKilonewton { get; } = U("squareMetersPerKilonewton", 0.00328083989501312);
        public static ForgeTypeId SquareFeetPerKip { get; } = U("squareFeetPerKip", 6.85217658567918e-05);
        public static ForgeTypeId CubicMetersPerKilonewton { get; } = U("cubicMetersPerKilonewton", 0.0107639104167097);
        public static ForgeTypeId CubicFeetPerKip { get; } = U("cubicFeetPerKip", 6.85217658567918e-05);
        public static ForgeTypeId Calories { get; } = U("calories", 45.0663401326803);
        public static ForgeTypeId Kilocalories { get; } = U("kilocalories", 45066.3401326803);
        public static ForgeTypeId BritishThermalUnits { get; } = U("britishThermalUnits", 11356.526682227);
        public static ForgeTypeId Therms { get; } = U("therms", 1135652668.2227);
        public static ForgeTypeId KilowattHours { get; } = U("kilowattHours", 38750077.500155);
        public static ForgeTypeId Watts { get; } = U("watts", 10.7639104167097);
        public static ForgeTypeId VoltAmperes { get; } = U("voltAmperes", 10.7639104167097);
        public static ForgeTypeId Kilowatts { get; } = U("kilowatts", 10763.9104167097);
        public static ForgeTypeId KilovoltAmperes { get; } = U("kilovoltAmperes", 10763.9104167097);
        public static ForgeTypeId Horsepower { get; } = U("horsepower", 8026.6466154635);
        public static ForgeTypeId BritishThermalUnitsPerHour { get; } = U("britishThermalUnitsPerHour", 3.15459074506305);
        public static ForgeTypeId BritishThermalUnitsPerSecond { get; } = U("britishThermalUnitsPerSecond", 11356.526682227);
        public static ForgeTypeId CaloriesPerSecond { get; } = U("caloriesPerSecond", 45.0663401326803);
        public static ForgeTypeId KilocaloriesPerSecond { get; } = U("kilocaloriesPerSecond", 45066.3401326803);
        public static ForgeTypeId TonsOfRefrigeration { get; } = U("tonsOfRefrigeration", 37855.0889407569);
        public static ForgeTypeId WattsPerSquareMeter { get; } = U("wattsPerSquareMeter", 1);
        public static ForgeTypeId WattsPerSquareFoot { get; } = U("wattsPerSquareFoot", 10.7639104167097);
        public static ForgeTypeId BritishThermalUnitsPerHourSquareFoot { get; } = U("britishThermalUnitsPerHourSquareFoot", 3.15459074506305);
        public static ForgeTypeId WattsPerCubicMeter { get; } = U("wattsPerCubicMeter", 0.3048);
        public static ForgeTypeId WattsPerCubicFoot { get; } = U("wattsPerCubicFoot", 10.7639104167097);
        public static ForgeTypeId BritishThermalUnitsPerHourCubicFoot { get; } = U("britishThermalUnitsPerHourCubicFoot", 3.15459074506305);
        public static ForgeTypeId WattsPerSquareMeterKelvin { get; } = U("wattsPerSquareMeterKelvin", 1);
        public static ForgeTypeId BritishThermalUnitsPerHourSquareFootDegreeFahrenheit { get; } = U("britishThermalUnitsPerHourSquareFootDegreeFahrenheit", 5.67826334111349);
        public static ForgeTypeId BritishThermalUnitsPerSquareFootDegreeFahrenheit { get; } = U("britishThermalUnitsPerSquareFootDegreeFahrenheit", 20441.7480280086);
        public static ForgeTypeId WattsPerMeterKelvin { get; } = U("wattsPerMeterKelvin", 3.28083989501312);
        public static ForgeTypeId BritishThermalUnitsPerHourFootDegreeFahrenheit { get; } = U("britishThermalUnitsPerHourFootDegreeFahrenheit", 5.67826334111349);
        public static ForgeTypeId SquareMeterKelvinsPerWatt { get; } = U("squareMeterKelvinsPerWatt", 1);
        public static ForgeTypeId HourSquareFootDegreesFahrenheitPerBritishThermalUnit { get; } = U("hourSquareFootDegreesFahrenheitPerBritishThermalUnit", 0.176110183682306);
        public static ForgeTypeId JoulesPerKelvin { get; } = U("joulesPerKelvin", 10.7639104167097);
        public static ForgeTypeId KilojoulesPerKelvin { get; } = U("kilojoulesPerKelvin", 10763.9104167097);
        public static ForgeTypeId JoulesPerKilogramDegreeCelsius { get; } = U("joulesPerKilogramDegreeCelsius", 10.7639104167097);
        public static ForgeTypeId JoulesPerGramDegreeCelsius { get; } = U("joulesPerGramDegreeCelsius", 10763.9104167097);
        public static ForgeTypeId BritishThermalUnitsPerPoundDegreeFahrenheit { get; } = U("britishThermalUnitsPerPoundDegreeFahrenheit", 45066.3401326803);
        public static ForgeTypeId JoulesPerGram { get; } = U("joulesPerGram", 10763.9104167097);
        public static ForgeTypeId BritishThermalUnitsPerPound { get; } = U("britishThermalUnitsPerPound", 25036.8556292668);
        public static ForgeTypeId LitersPerSecond { get; } = U("litersPerSecond", 0.0353146667214886);
        public static ForgeTypeId LitersPerMinute { get; } = U("litersPerMinute", 0.000588577778691476);
        public static ForgeTypeId LitersPerHour { get; } = U("litersPerHour", 9.80962964485794e-06);
        public static ForgeTypeId CubicMetersPerSecond { get; } = U("cubicMetersPerSecond", 35.3146667214886);
        public static ForgeTypeId CubicMetersPerHour { get; } = U("cubicMetersPerHour", 0.00980962964485794);
        public static ForgeTypeId CubicFeetPerMinute { get; } = U("cubicFeetPerMinute", 0.0166666666666667);
        public static ForgeTypeId CubicFeetPerHour { get; } = U("cubicFeetPerHour", 0.000277777777777778);
        public static ForgeTypeId UsGallonsPerMinute { get; } = U("usGallonsPerMinute", 0.00222800925925926);
        public static ForgeTypeId UsGallonsPerHour { get; } = U("usGallonsPerHour", 3.7133487654321e-05);
        public static ForgeTypeId LitersPerSecondCubicMeter { get; } = U("litersPerSecondCubicMeter", 0.001);
        public static ForgeTypeId CubicFeetPerMinuteCubicFoot { get; } = U("cubicFeetPerMinuteCubicFoot", 0.0166666666666667);
        public static ForgeTypeId LitersPerSecondSquareMeter { get; } = U("litersPerSecondSquareMeter", 0.00328083989501312);
        public static ForgeTypeId CubicFeetPerMinuteSquareFoot { get; } = U("cubicFeetPerMinuteSquareFoot", 0.0166666666666667);
        public static ForgeTypeId LitersPerSecondKilowatt { get; } = U("litersPerSecondKilowatt", 3.28083989501312e-06);
        public static ForgeTypeId CubicFeetPerMinuteTonOfRefrigeration { get; } = U("cubicFeetPerMinuteTonOfRefrigeration", 4.40275459205761e-07);
        public static ForgeTypeId SquareMetersPerKilowatt { get; } = U("squareMetersPerKilowatt", 0.001);
        public static ForgeTypeId SquareFeetPerTonOfRefrigeration { get; } = U("squareFeetPerTonOfRefrigeration", 2.64165275523456e-05);
        public static ForgeTypeId SquareFeetPer1000BritishThermalUnitsPerHour { get; } = U("squareFeetPer1000BritishThermalUnitsPerHour", 0.000316998330628151);
        public static ForgeTypeId Amperes { get; } = U("amperes", 1);
        public static ForgeTypeId Kiloamperes { get; } = U("kiloamperes", 1000);
        public static ForgeTypeId Milliamperes { get; } = U("milliamperes", 0.001);
        public static ForgeTypeId Volts { get; } = U("volts", 10.7639104167097);
        public static ForgeTypeId Kilovolts { get; } = U("kilovolts", 10763.9104167097);
        public static ForgeTypeId Millivolts { get; } = U("millivolts", 0.0107639104167097);
        public static ForgeTypeId OhmMeters { get; } = U("ohmMeters", 35.3146667214886);
        public static ForgeTypeId Lumens { get; } = U("lumens", 1);
        public static ForgeTypeId Candelas { get; } = U("candelas", 1);
        public static ForgeTypeId Lux { get; } = U("lux", 0.09290304);
        public static ForgeTypeId CandelasPerSquareMeter { get; } = U("candelasPerSquareMeter", 0.09290304);
        public static ForgeTypeId LumensPerWatt { get; } = U("lumensPerWatt", 0.09290304);
        public static ForgeTypeId Footcandles { get; } = U("footcandles", 1);
        public static ForgeTypeId CandelasPerSquareFoot { get; } = U("candelasPerSquareFoot", 1);
        public static ForgeTypeId Footlamberts { get; } = U("footlamberts", 0.318309886183791);
        public static ForgeTypeId NanogramsPerPascalSecondSquareMeter { get; } = U("nanogramsPerPascalSecondSquareMeter", 3.048e-13);
        public static ForgeTypeId GrainsPerHourSquareFootInchMercury { get; } = U("grainsPerHourSquareFootInchMercury", 1.74386731774601e-11);
        public static ForgeTypeId General { get; } = U("general", 1);
        public static ForgeTypeId Fixed { get; } = U("fixed", 1);
        public static ForgeTypeId Currency { get; } = U("currency", 1);
        public static ForgeTypeId Custom { get; } = U("custom", 1);
        public static ForgeTypeId RatioTo1 { get; } = U("ratioTo1", 1);
        public static ForgeTypeId RiseDividedBy1Foot { get; } = U("riseDividedBy1Foot", 1);
        public static ForgeTypeId RatioTo10 { get; } = U("ratioTo10", 0.1);
        public static ForgeTypeId RiseDividedBy10Feet { get; } = U("riseDividedBy10Feet", 0.1);
        public static ForgeTypeId RatioTo12 { get; } = U("ratioTo12", 0.0833333333333333);
        public static ForgeTypeId RiseDividedBy12Inches { get; } = U("riseDividedBy12Inches", 0.0833333333333333);
        public static ForgeTypeId RiseDividedBy120Inches { get; } = U("riseDividedBy120Inches", 0.00833333333333333);
        public static ForgeTypeId RiseDividedBy1000Millimeters { get; } = U("riseDividedBy1000Millimeters", 0.001);
        public static ForgeTypeId PerMille { get; } = U("perMille", 0.001);
        public static ForgeTypeId Percentage { get; } = U("percentage", 0.01);
        public static ForgeTypeId SlopeDegrees { get; } = U("slopeDegrees", 1);
        public static ForgeTypeId OneToRatio { get; } = U("oneToRatio", 1);
    }

    public static partial class SpecTypeId
    {
        internal static readonly Dictionary<ForgeTypeId, ForgeTypeId[]> DisplayUnits = new Dictionary<ForgeTypeId, ForgeTypeId[]>();
        static ForgeTypeId S(string name, ForgeTypeId metric = null, ForgeTypeId imperial = null)
        {
            var id = new ForgeTypeId("autodesk.spec.aec:" + name + "-2.0.0");
            if (metric != null) DisplayUnits[id] = new[] { metric, imperial };
            return id;
        }
        public static ForgeTypeId Acceleration { get; } = S("acceleration");
        public static ForgeTypeId AirFlow { get; } = S("airFlow");
        public static ForgeTypeId AirFlowDensity { get; } = S("airFlowDensity");
        public static ForgeTypeId AirFlowDividedByCoolingLoad { get; } = S("airFlowDividedByCoolingLoad");
        public static ForgeTypeId AirFlowDividedByVolume { get; } = S("airFlowDividedByVolume");
        public static ForgeTypeId Angle { get; } = S("angle", UnitTypeId.Degrees, UnitTypeId.Degrees);
        public static ForgeTypeId ApparentPower { get; } = S("apparentPower");
        public static ForgeTypeId Area { get; } = S("area", UnitTypeId.SquareMeters, UnitTypeId.SquareFeet);
        public static ForgeTypeId AreaDividedByCoolingLoad { get; } = S("areaDividedByCoolingLoad");
        public static ForgeTypeId AreaDividedByHeatingLoad { get; } = S("areaDividedByHeatingLoad");
        public static ForgeTypeId AreaForce { get; } = S("areaForce");
        public static ForgeTypeId BarDiameter { get; } = S("barDiameter");
        public static ForgeTypeId CableTraySize { get; } = S("cableTraySize");
        public static ForgeTypeId ColorTemperature { get; } = S("colorTemperature");
        public static ForgeTypeId ConduitSize { get; } = S("conduitSize");
        public static ForgeTypeId CoolingLoad { get; } = S("coolingLoad");
        public static ForgeTypeId CoolingLoadDividedByArea { get; } = S("coolingLoadDividedByArea");
        public static ForgeTypeId CoolingLoadDividedByVolume { get; } = S("coolingLoadDividedByVolume");
        public static ForgeTypeId CrackWidth { get; } = S("crackWidth");
        public static ForgeTypeId CrossSection { get; } = S("crossSection");
        public static ForgeTypeId Currency { get; } = S("currency", UnitTypeId.Currency, UnitTypeId.Currency);
        public static ForgeTypeId Current { get; } = S("current");
        public static ForgeTypeId DemandFactor { get; } = S("demandFactor");
        public static ForgeTypeId Displacement { get; } = S("displacement");
        public static ForgeTypeId DuctInsulationThickness { get; } = S("ductInsulationThickness");
        public static ForgeTypeId DuctLiningThickness { get; } = S("ductLiningThickness");
        public static ForgeTypeId DuctSize { get; } = S("ductSize");
        public static ForgeTypeId Efficacy { get; } = S("efficacy");
        public static ForgeTypeId ElectricalFrequency { get; } = S("electricalFrequency");
        public static ForgeTypeId ElectricalPotential { get; } = S("electricalPotential");
        public static ForgeTypeId ElectricalPower { get; } = S("electricalPower");
        public static ForgeTypeId ElectricalPowerDensity { get; } = S("electricalPowerDensity");
        public static ForgeTypeId ElectricalResistivity { get; } = S("electricalResistivity");
        public static ForgeTypeId ElectricalTemperature { get; } = S("electricalTemperature");
        public static ForgeTypeId ElectricalTemperatureDifference { get; } = S("electricalTemperatureDifference");
        public static ForgeTypeId Energy { get; } = S("energy");
        public static ForgeTypeId Factor { get; } = S("factor");
        public static ForgeTypeId Flow { get; } = S("flow");
        public static ForgeTypeId Force { get; } = S("force", UnitTypeId.Kilonewtons, UnitTypeId.Kips);
        public static ForgeTypeId ForceScale { get; } = S("forceScale");
        public static ForgeTypeId HeatGain { get; } = S("heatGain");
        public static ForgeTypeId HeatTransferCoefficient { get; } = S("heatTransferCoefficient", UnitTypeId.WattsPerSquareMeterKelvin, UnitTypeId.BritishThermalUnitsPerHourSquareFootDegreeFahrenheit);
        public static ForgeTypeId HeatingLoad { get; } = S("heatingLoad");
        public static ForgeTypeId HeatingLoadDividedByArea { get; } = S("heatingLoadDividedByArea");
        public static ForgeTypeId HeatingLoadDividedByVolume { get; } = S("heatingLoadDividedByVolume");
        public static ForgeTypeId HvacDensity { get; } = S("hvacDensity");
        public static ForgeTypeId HvacEnergy { get; } = S("hvacEnergy");
        public static ForgeTypeId HvacFriction { get; } = S("hvacFriction");
        public static ForgeTypeId HvacPower { get; } = S("hvacPower");
        public static ForgeTypeId HvacPowerDensity { get; } = S("hvacPowerDensity");
        public static ForgeTypeId HvacPressure { get; } = S("hvacPressure");
        public static ForgeTypeId HvacRoughness { get; } = S("hvacRoughness");
        public static ForgeTypeId HvacSlope { get; } = S("hvacSlope");
        public static ForgeTypeId HvacTemperature { get; } = S("hvacTemperature");
        public static ForgeTypeId HvacTemperatureDifference { get; } = S("hvacTemperatureDifference");
        public static ForgeTypeId HvacVelocity { get; } = S("hvacVelocity");
        public static ForgeTypeId HvacViscosity { get; } = S("hvacViscosity");
        public static ForgeTypeId Illuminance { get; } = S("illuminance");
        public static ForgeTypeId Length { get; } = S("length", UnitTypeId.Millimeters, UnitTypeId.FeetFractionalInches);
        public static ForgeTypeId LinearForce { get; } = S("linearForce");
        public static ForgeTypeId LinearForceScale { get; } = S("linearForceScale");
        public static ForgeTypeId LinearMoment { get; } = S("linearMoment");
        public static ForgeTypeId Luminance { get; } = S("luminance");
        public static ForgeTypeId LuminousFlux { get; } = S("luminousFlux");
        public static ForgeTypeId LuminousIntensity { get; } = S("luminousIntensity");
        public static ForgeTypeId Mass { get; } = S("mass", UnitTypeId.Kilograms, UnitTypeId.PoundsMass);
        public static ForgeTypeId MassDensity { get; } = S("massDensity", UnitTypeId.KilogramsPerCubicMeter, UnitTypeId.PoundsMassPerCubicFoot);
        public static ForgeTypeId MassPerUnitArea { get; } = S("massPerUnitArea");
        public static ForgeTypeId MassPerUnitLength { get; } = S("massPerUnitLength");
        public static ForgeTypeId Moment { get; } = S("moment");
        public static ForgeTypeId MomentOfInertia { get; } = S("momentOfInertia");
        public static ForgeTypeId Number { get; } = S("number", UnitTypeId.General, UnitTypeId.General);
        public static ForgeTypeId Period { get; } = S("period");
        public static ForgeTypeId Permeability { get; } = S("permeability");
        public static ForgeTypeId PipeDimension { get; } = S("pipeDimension");
        public static ForgeTypeId PipeInsulationThickness { get; } = S("pipeInsulationThickness");
        public static ForgeTypeId PipeMassPerUnitLength { get; } = S("pipeMassPerUnitLength");
        public static ForgeTypeId PipeSize { get; } = S("pipeSize");
        public static ForgeTypeId PipingDensity { get; } = S("pipingDensity");
        public static ForgeTypeId PipingFriction { get; } = S("pipingFriction");
        public static ForgeTypeId PipingMass { get; } = S("pipingMass");
        public static ForgeTypeId PipingPressure { get; } = S("pipingPressure");
        public static ForgeTypeId PipingRoughness { get; } = S("pipingRoughness");
        public static ForgeTypeId PipingSlope { get; } = S("pipingSlope");
        public static ForgeTypeId PipingTemperature { get; } = S("pipingTemperature");
        public static ForgeTypeId PipingTemperatureDifference { get; } = S("pipingTemperatureDifference");
        public static ForgeTypeId PipingVelocity { get; } = S("pipingVelocity");
        public static ForgeTypeId PipingViscosity { get; } = S("pipingViscosity");
        public static ForgeTypeId PipingVolume { get; } = S("pipingVolume");
        public static ForgeTypeId Pulsation { get; } = S("pulsation");
        public static ForgeTypeId ReinforcementArea { get; } = S("reinforcementArea");
        public static ForgeTypeId ReinforcementAreaPerUnitLength { get; } = S("reinforcementAreaPerUnitLength");
        public static ForgeTypeId ReinforcementCover { get; } = S("reinforcementCover");
        public static ForgeTypeId ReinforcementLength { get; } = S("reinforcementLength");
        public static ForgeTypeId ReinforcementSpacing { get; } = S("reinforcementSpacing");
        public static ForgeTypeId ReinforcementVolume { get; } = S("reinforcementVolume");
        public static ForgeTypeId Rotation { get; } = S("rotation");
        public static ForgeTypeId SectionArea { get; } = S("sectionArea");
        public static ForgeTypeId SectionDimension { get; } = S("sectionDimension");
        public static ForgeTypeId SectionModulus { get; } = S("sectionModulus");
        public static ForgeTypeId SectionProperty { get; } = S("sectionProperty");
        public static ForgeTypeId Slope { get; } = S("slope", UnitTypeId.Degrees, UnitTypeId.RiseDividedBy12Inches);
        public static ForgeTypeId SpecificHeat { get; } = S("specificHeat", UnitTypeId.JoulesPerKilogramDegreeCelsius, UnitTypeId.BritishThermalUnitsPerPoundDegreeFahrenheit);
        public static ForgeTypeId SpecificHeatOfVaporization { get; } = S("specificHeatOfVaporization");
        public static ForgeTypeId Speed { get; } = S("speed");
        public static ForgeTypeId Stationing { get; } = S("stationing");
        public static ForgeTypeId Stress { get; } = S("stress", UnitTypeId.Megapascals, UnitTypeId.KipsPerSquareInch);
        public static ForgeTypeId StructuralFrequency { get; } = S("structuralFrequency");
        public static ForgeTypeId StructuralVelocity { get; } = S("structuralVelocity");
        public static ForgeTypeId ThermalConductivity { get; } = S("thermalConductivity", UnitTypeId.WattsPerMeterKelvin, UnitTypeId.BritishThermalUnitsPerHourFootDegreeFahrenheit);
        public static ForgeTypeId ThermalExpansionCoefficient { get; } = S("thermalExpansionCoefficient");
        public static ForgeTypeId ThermalMass { get; } = S("thermalMass");
        public static ForgeTypeId ThermalResistance { get; } = S("thermalResistance", UnitTypeId.SquareMeterKelvinsPerWatt, UnitTypeId.HourSquareFootDegreesFahrenheitPerBritishThermalUnit);
        public static ForgeTypeId Time { get; } = S("time");
        public static ForgeTypeId UnitWeight { get; } = S("unitWeight");
        public static ForgeTypeId Volume { get; } = S("volume", UnitTypeId.CubicMeters, UnitTypeId.CubicFeet);
        public static ForgeTypeId WarpingConstant { get; } = S("warpingConstant");
        public static ForgeTypeId Wattage { get; } = S("wattage");
        public static ForgeTypeId Weight { get; } = S("weight");
        public static ForgeTypeId WeightPerUnitLength { get; } = S("weightPerUnitLength");
        public static ForgeTypeId WireDiameter { get; } = S("wireDiameter");
        public static partial class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("autodesk.spec:spec.string-2.0.0");
            public static ForgeTypeId MultilineText { get; } = new ForgeTypeId("autodesk.spec.string:multilineText-2.0.0");
            public static ForgeTypeId Url { get; } = new ForgeTypeId("autodesk.spec.string:url-2.0.0");
        }
        public static partial class Int
        {
            public static ForgeTypeId Integer { get; } = new ForgeTypeId("autodesk.spec:spec.int64-2.0.0");
        }
        public static partial class Boolean
        {
            public static ForgeTypeId YesNo { get; } = new ForgeTypeId("autodesk.spec:spec.bool-1.0.0");
        }
        public static partial class Reference
        {
            public static ForgeTypeId Material { get; } = new ForgeTypeId("autodesk.revit.category.family:materials-1.0.0");
            public static ForgeTypeId Image { get; } = new ForgeTypeId("autodesk.revit.category.family:rasterImages-1.0.0");
            public static ForgeTypeId LoadClassification { get; } = new ForgeTypeId("autodesk.revit.category.family:electricalLoadClassifications-1.0.0");
        }
    }

    public static partial class GroupTypeId
    {
        static ForgeTypeId G(string name) => new ForgeTypeId("autodesk.parameter.group:" + name + "-1.0.0");
        public static ForgeTypeId AdskModelProperties { get; } = G("adskModelProperties");
        public static ForgeTypeId AlternateUnits { get; } = G("alternateUnits");
        public static ForgeTypeId AnalysisResults { get; } = G("analysisResults");
        public static ForgeTypeId AnalyticalAlignment { get; } = G("analyticalAlignment");
        public static ForgeTypeId AnalyticalModel { get; } = G("analyticalModel");
        public static ForgeTypeId AnalyticalProperties { get; } = G("analyticalProperties");
        public static ForgeTypeId Area { get; } = G("area");
        public static ForgeTypeId ConceptualEnergyData { get; } = G("conceptualEnergyData");
        public static ForgeTypeId ConceptualEnergyDataBuildingServices { get; } = G("conceptualEnergyDataBuildingServices");
        public static ForgeTypeId Constraints { get; } = G("constraints");
        public static ForgeTypeId Construction { get; } = G("construction");
        public static ForgeTypeId ContinuousrailBeginBottomExtension { get; } = G("continuousrailBeginBottomExtension");
        public static ForgeTypeId ContinuousrailEndTopExtension { get; } = G("continuousrailEndTopExtension");
        public static ForgeTypeId CouplerArray { get; } = G("couplerArray");
        public static ForgeTypeId CurtainGrid { get; } = G("curtainGrid");
        public static ForgeTypeId CurtainGridHoriz { get; } = G("curtainGridHoriz");
        public static ForgeTypeId CurtainGridU { get; } = G("curtainGridU");
        public static ForgeTypeId CurtainGridV { get; } = G("curtainGridV");
        public static ForgeTypeId CurtainGridVert { get; } = G("curtainGridVert");
        public static ForgeTypeId CurtainGridn1 { get; } = G("curtainGridn1");
        public static ForgeTypeId CurtainGridn2 { get; } = G("curtainGridn2");
        public static ForgeTypeId CurtainMullionHoriz { get; } = G("curtainMullionHoriz");
        public static ForgeTypeId CurtainMullionVert { get; } = G("curtainMullionVert");
        public static ForgeTypeId CurtainMullionn1 { get; } = G("curtainMullionn1");
        public static ForgeTypeId CurtainMullionn2 { get; } = G("curtainMullionn2");
        public static ForgeTypeId Data { get; } = G("data");
        public static ForgeTypeId Display { get; } = G("display");
        public static ForgeTypeId DivisionGeometry { get; } = G("divisionGeometry");
        public static ForgeTypeId Electrical { get; } = G("electrical");
        public static ForgeTypeId ElectricalAnalysis { get; } = G("electricalAnalysis");
        public static ForgeTypeId ElectricalCircuiting { get; } = G("electricalCircuiting");
        public static ForgeTypeId ElectricalEngineering { get; } = G("electricalEngineering");
        public static ForgeTypeId ElectricalLighting { get; } = G("electricalLighting");
        public static ForgeTypeId ElectricalLoads { get; } = G("electricalLoads");
        public static ForgeTypeId EnergyAnalysis { get; } = G("energyAnalysis");
        public static ForgeTypeId EnergyAnalysisAdvanced { get; } = G("energyAnalysisAdvanced");
        public static ForgeTypeId EnergyAnalysisBldgConsMtlThermalProps { get; } = G("energyAnalysisBldgConsMtlThermalProps");
        public static ForgeTypeId EnergyAnalysisBuildingData { get; } = G("energyAnalysisBuildingData");
        public static ForgeTypeId EnergyAnalysisConceptualModel { get; } = G("energyAnalysisConceptualModel");
        public static ForgeTypeId EnergyAnalysisDetailedAndConceptualModels { get; } = G("energyAnalysisDetailedAndConceptualModels");
        public static ForgeTypeId EnergyAnalysisDetailedModel { get; } = G("energyAnalysisDetailedModel");
        public static ForgeTypeId EnergyAnalysisRoomSpaceData { get; } = G("energyAnalysisRoomSpaceData");
        public static ForgeTypeId FabricationProductData { get; } = G("fabricationProductData");
        public static ForgeTypeId FireProtection { get; } = G("fireProtection");
        public static ForgeTypeId Fitting { get; } = G("fitting");
        public static ForgeTypeId Flexible { get; } = G("flexible");
        public static ForgeTypeId Forces { get; } = G("forces");
        public static ForgeTypeId General { get; } = G("general");
        public static ForgeTypeId GeoLocation { get; } = G("geoLocation");
        public static ForgeTypeId Geometry { get; } = G("geometry");
        public static ForgeTypeId GeometryPositioning { get; } = G("geometryPositioning");
        public static ForgeTypeId Graphics { get; } = G("graphics");
        public static ForgeTypeId GreenBuilding { get; } = G("greenBuilding");
        public static ForgeTypeId IdentityData { get; } = G("identityData");
        public static ForgeTypeId Ifc { get; } = G("ifc");
        public static ForgeTypeId Insulation { get; } = G("insulation");
        public static ForgeTypeId Length { get; } = G("length");
        public static ForgeTypeId LightPhotometrics { get; } = G("lightPhotometrics");
        public static ForgeTypeId Lining { get; } = G("lining");
        public static ForgeTypeId Materials { get; } = G("materials");
        public static ForgeTypeId Mechanical { get; } = G("mechanical");
        public static ForgeTypeId MechanicalAirflow { get; } = G("mechanicalAirflow");
        public static ForgeTypeId MechanicalLoads { get; } = G("mechanicalLoads");
        public static ForgeTypeId Moments { get; } = G("moments");
        public static ForgeTypeId Nodes { get; } = G("nodes");
        public static ForgeTypeId OverallLegend { get; } = G("overallLegend");
        public static ForgeTypeId Pattern { get; } = G("pattern");
        public static ForgeTypeId PatternApplication { get; } = G("patternApplication");
        public static ForgeTypeId Phasing { get; } = G("phasing");
        public static ForgeTypeId Plumbing { get; } = G("plumbing");
        public static ForgeTypeId PrimaryEnd { get; } = G("primaryEnd");
        public static ForgeTypeId PrimaryUnits { get; } = G("primaryUnits");
        public static ForgeTypeId Profile { get; } = G("profile");
        public static ForgeTypeId Profilen1 { get; } = G("profilen1");
        public static ForgeTypeId Profilen2 { get; } = G("profilen2");
        public static ForgeTypeId RailingSystemFamilyHandrails { get; } = G("railingSystemFamilyHandrails");
        public static ForgeTypeId RailingSystemFamilySegmentPattern { get; } = G("railingSystemFamilySegmentPattern");
        public static ForgeTypeId RailingSystemFamilyTopRail { get; } = G("railingSystemFamilyTopRail");
        public static ForgeTypeId RailingSystemSecondaryFamilyHandrails { get; } = G("railingSystemSecondaryFamilyHandrails");
        public static ForgeTypeId RailingSystemSegmentPatternRemainder { get; } = G("railingSystemSegmentPatternRemainder");
        public static ForgeTypeId RailingSystemSegmentPatternRepeat { get; } = G("railingSystemSegmentPatternRepeat");
        public static ForgeTypeId RailingSystemSegmentPosts { get; } = G("railingSystemSegmentPosts");
        public static ForgeTypeId RailingSystemSegmentUGrid { get; } = G("railingSystemSegmentUGrid");
        public static ForgeTypeId RailingSystemSegmentVGrid { get; } = G("railingSystemSegmentVGrid");
        public static ForgeTypeId RebarArray { get; } = G("rebarArray");
        public static ForgeTypeId RebarSystemLayers { get; } = G("rebarSystemLayers");
        public static ForgeTypeId Reference { get; } = G("reference");
        public static ForgeTypeId ReleasesMemberForces { get; } = G("releasesMemberForces");
        public static ForgeTypeId RotationAbout { get; } = G("rotationAbout");
        public static ForgeTypeId RouteAnalysis { get; } = G("routeAnalysis");
        public static ForgeTypeId SecondaryEnd { get; } = G("secondaryEnd");
        public static ForgeTypeId SegmentsFittings { get; } = G("segmentsFittings");
        public static ForgeTypeId SlabShapeEdit { get; } = G("slabShapeEdit");
        public static ForgeTypeId SplitProfileDimensions { get; } = G("splitProfileDimensions");
        public static ForgeTypeId StairRisers { get; } = G("stairRisers");
        public static ForgeTypeId StairStringers { get; } = G("stairStringers");
        public static ForgeTypeId StairTreads { get; } = G("stairTreads");
        public static ForgeTypeId StairsCalculatorRules { get; } = G("stairsCalculatorRules");
        public static ForgeTypeId StairsOpenEndConnection { get; } = G("stairsOpenEndConnection");
        public static ForgeTypeId StairsSupports { get; } = G("stairsSupports");
        public static ForgeTypeId StairsTreadsRisers { get; } = G("stairsTreadsRisers");
        public static ForgeTypeId StairsWinders { get; } = G("stairsWinders");
        public static ForgeTypeId Structural { get; } = G("structural");
        public static ForgeTypeId StructuralAnalysis { get; } = G("structuralAnalysis");
        public static ForgeTypeId StructuralSectionGeometry { get; } = G("structuralSectionGeometry");
        public static ForgeTypeId Support { get; } = G("support");
        public static ForgeTypeId SystemtypeRisedrop { get; } = G("systemtypeRisedrop");
        public static ForgeTypeId Termination { get; } = G("termination");
        public static ForgeTypeId Text { get; } = G("text");
        public static ForgeTypeId Title { get; } = G("title");
        public static ForgeTypeId TranslationIn { get; } = G("translationIn");
        public static ForgeTypeId TrussFamilyBottomChord { get; } = G("trussFamilyBottomChord");
        public static ForgeTypeId TrussFamilyDiagWeb { get; } = G("trussFamilyDiagWeb");
        public static ForgeTypeId TrussFamilyTopChord { get; } = G("trussFamilyTopChord");
        public static ForgeTypeId TrussFamilyVertWeb { get; } = G("trussFamilyVertWeb");
        public static ForgeTypeId Underlay { get; } = G("underlay");
        public static ForgeTypeId ViewCamera { get; } = G("viewCamera");
        public static ForgeTypeId ViewExtents { get; } = G("viewExtents");
        public static ForgeTypeId Visibility { get; } = G("visibility");
        public static ForgeTypeId WallCrossSectionDefinition { get; } = G("wallCrossSectionDefinition");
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
        public static double Convert(double value, ForgeTypeId currentUnitTypeId, ForgeTypeId desiredUnitTypeId) =>
            ConvertFromInternalUnits(ConvertToInternalUnits(value, currentUnitTypeId), desiredUnitTypeId);
    }

    public partial class FormatOptions
    {
        ForgeTypeId unit;
        public FormatOptions() { UseDefault = true; }
        public FormatOptions(ForgeTypeId unitTypeId) { unit = unitTypeId; Accuracy = DefaultAccuracy(unitTypeId); }
        public FormatOptions(FormatOptions other) { unit = other.unit; Accuracy = other.Accuracy; UseDefault = other.UseDefault; symbol = other.symbol; }
        public bool UseDefault { get; set; }
        public double Accuracy { get; set; } = 0.01;
        ForgeTypeId symbol = new ForgeTypeId();
        public ForgeTypeId GetUnitTypeId() => unit;
        public void SetUnitTypeId(ForgeTypeId unitTypeId) { unit = unitTypeId; UseDefault = false; }
        public ForgeTypeId GetSymbolTypeId() => symbol;
        public void SetSymbolTypeId(ForgeTypeId symbolTypeId) { symbol = symbolTypeId; }
        internal static double DefaultAccuracy(ForgeTypeId unit) =>
            unit == UnitTypeId.Millimeters ? 1 : unit == UnitTypeId.FeetFractionalInches || unit == UnitTypeId.FractionalInches ? 1.0 / 256 : 0.01;
    }

    public partial class Units
    {
        readonly Dictionary<ForgeTypeId, FormatOptions> options = new Dictionary<ForgeTypeId, FormatOptions>();
        public Units(UnitSystem unitSystem) { UnitSystem = unitSystem; }
        public Units(Units other) { UnitSystem = other.UnitSystem; foreach (var o in other.options) options[o.Key] = new FormatOptions(o.Value); }
        internal UnitSystem UnitSystem { get; }
        public FormatOptions GetFormatOptions(ForgeTypeId specTypeId)
        {
            if (options.TryGetValue(specTypeId, out var o)) return new FormatOptions(o);
            var unit = SpecTypeId.DisplayUnits.TryGetValue(specTypeId, out var u) ? u[(int)UnitSystem] : UnitTypeId.General;
            return new FormatOptions(unit);
        }
        public void SetFormatOptions(ForgeTypeId specTypeId, FormatOptions options) { this.options[specTypeId] = new FormatOptions(options); }
        public static bool IsModifiableSpec(ForgeTypeId specTypeId) => SpecTypeId.DisplayUnits.ContainsKey(specTypeId);
    }

    public static partial class UnitFormatUtils
    {
        public static string Format(Units units, ForgeTypeId specTypeId, double value, bool forEditing)
        {
            var o = units.GetFormatOptions(specTypeId);
            var unit = o.GetUnitTypeId();
            double v = UnitUtils.IsUnit(unit) ? UnitUtils.ConvertFromInternalUnits(value, unit) : value;
            if (unit == UnitTypeId.FeetFractionalInches)
            {
                var inches = Math.Round(v * 12 * 8) / 8;
                var ft = Math.Floor(inches / 12);
                return ft.ToString(CultureInfo.InvariantCulture) + "' - " + (inches - ft * 12).ToString(CultureInfo.InvariantCulture) + "\"";
            }
            var acc = o.Accuracy > 0 ? o.Accuracy : 0.01;
            v = Math.Round(v / acc) * acc;
            int decimals = Math.Max(0, (int)Math.Ceiling(-Math.Log10(acc) - 1e-9));
            return v.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }
        public static bool TryParse(Units units, ForgeTypeId specTypeId, string stringToParse, out double value)
        {
            var unit = units.GetFormatOptions(specTypeId).GetUnitTypeId();
            value = 0;
            var s = (stringToParse ?? "").Trim();
            var end = s.Length;
            while (end > 0 && !char.IsDigit(s[end - 1])) end--;
            if (!double.TryParse(s.Substring(0, end).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) return false;
            value = UnitUtils.IsUnit(unit) ? UnitUtils.ConvertToInternalUnits(v, unit) : v;
            return true;
        }
    }
}

/*
 * Maps a loaded Model to the achievement tied to it, keyed by the model's asset-bundle package
 * name or, when that is empty, by the Model's own name. The key must equal one of the listed
 * strings exactly, case included; a match writes the achievement id and returns true, and anything
 * else returns false.
 */
using UnityEngine;

public class GameAchievementsModels
{
    #region Public methods

    /// <summary>
    /// Each of the 44 keys maps to a different E_AchievementID, and every one of those ids has a
    /// code in GameAchievementsNames.GetAchievementName.
    /// </summary>
    public static bool GetAchievementIdFromModel(Model model, out E_AchievementID achievementId)
    {
        bool achievementFound = true;

        // The out value has to be set on every path; SportsCar is what stays there when nothing
        // matches, so callers must check the return value, not the id.
        achievementId = E_AchievementID.SportsCar;

        // Example: an empty PackageName with a model named "Turtle" yields TurtleSubmarine, while
        // a package named "turtle" matches nothing.
        string package = model.AssetBundleInfo.PackageName.Length <= 0 ? model.name : model.AssetBundleInfo.PackageName;

        switch (package)
        {
            case "PaddleBoat":
                achievementId = E_AchievementID.PaddleBoat;
                break;
            // Some keys differ from their achievement names, e.g. "Drill" gives BoringMachine and
            // "MirrorGrinding" gives MirrorGrinder.
            case "Drill":
                achievementId = E_AchievementID.BoringMachine;
                break;
            case "AlternateRotation":
                achievementId = E_AchievementID.AlternateRotation;
                break;
            // "CatapultL1" gives Catapult, while the plain "Catapult" key further down gives
            // CatapultBow; matching is on the whole string, so neither key catches the other.
            case "CatapultL1":
                achievementId = E_AchievementID.Catapult;
                break;
            case "Hammer":
                achievementId = E_AchievementID.Hammer;
                break;
            case "LanternSystem":
                achievementId = E_AchievementID.LanternSystem;
                break;
            case "MirrorGrinding":
                achievementId = E_AchievementID.MirrorGrinder;
                break;
            case "MirrorPolishingMachine":
                achievementId = E_AchievementID.PolishingMachine;
                break;
            case "PillarLifter":
                achievementId = E_AchievementID.PillarLifter;
                break;
            case "ReciprocatingMotion":
                achievementId = E_AchievementID.ReciprocatingMotion;
                break;
            case "WaterSaw":
                achievementId = E_AchievementID.WaterSaw;
                break;
            case "Ballista":
                achievementId = E_AchievementID.Ballista;
                break;
            case "Catapult":
                achievementId = E_AchievementID.CatapultBow;
                break;
            case "Chopper":
                achievementId = E_AchievementID.ChopperBlackJade;
                break;
            // "Chopper2" gives ChopperBrimstoneBeauty, separate from "Chopper", which gives
            // ChopperBlackJade.
            case "Chopper2":
                achievementId = E_AchievementID.ChopperBrimstoneBeauty;
                break;
            // This key returns true with SportsCar, the same id the no-match path leaves behind,
            // so only the return value tells the two apart.
            case "DodgeViper_prefab":
                achievementId = E_AchievementID.SportsCar;
                break;
            case "Turtle":
                achievementId = E_AchievementID.TurtleSubmarine;
                break;
            case "Trevithick":
                achievementId = E_AchievementID.Trevithick;
                break;
            case "Colt1911":
                achievementId = E_AchievementID.Colt1911;
                break;
            case "M4A1":
                achievementId = E_AchievementID.M4A1;
                break;
            case "SW_53":
                achievementId = E_AchievementID.SWModel53;
                break;
            case "RevellSlingsterDragster":
                achievementId = E_AchievementID.SlingsterDragster;
                break;
            case "RevellMesserschmittBf109G-6":
                achievementId = E_AchievementID.MesserschmittBf109G6;
                break;
            case "RevellStuG40AusfG":
                achievementId = E_AchievementID.StuG40AusfG;
                break;
            case "RevellPzKpfwPantherAusfG":
                achievementId = E_AchievementID.PzKpfwPantherAusfG;
                break;
            case "RevellSpitfireMkIXCXVI":
                achievementId = E_AchievementID.SupermarineSpitfireMkIXCXVI;
                break;
            case "RevellPirateShip":
                achievementId = E_AchievementID.PirateShip;
                break;
            case "Stirling":
                achievementId = E_AchievementID.StirlingEngine;
                break;
            case "BeamEngine":
                achievementId = E_AchievementID.BeamEngine;
                break;
            case "DinoTyranosaurus2":
                achievementId = E_AchievementID.TyrannosaurusRex;
                break;
            case "DinoTriceratops":
                achievementId = E_AchievementID.Triceratops;
                break;
            case "DinoStegosaurus":
                achievementId = E_AchievementID.Stegosaurus;
                break;
            case "SpaceStationMir":
                achievementId = E_AchievementID.SpaceStationMir;
                break;
            case "ClassicCar":
                achievementId = E_AchievementID.ClassicCar;
                break;
            case "Bismarck":
                achievementId = E_AchievementID.Bismarck;
                break;
            case "RevellMustangp51mk3":
                achievementId = E_AchievementID.P51CMustangMkIII;
                break;
            // The suffixed key gives CoupeDragster, distinct from the unsuffixed dragster key
            // above, which gives SlingsterDragster.
            case "RevellSlingsterDragster_HodRot":
                achievementId = E_AchievementID.CoupeDragster;
                break;
            case "RevellTigerIIAusfB":
                achievementId = E_AchievementID.TigerIIAusfB;
                break;
            case "ScaniaCrane":
                achievementId = E_AchievementID.CraneTrailer;
                break;
            case "SportsMoto":
                achievementId = E_AchievementID.HondaCBR;
                break;
            case "ScaniaFire":
                achievementId = E_AchievementID.FireTruck;
                break;
            case "Fokker":
                achievementId = E_AchievementID.FokkerDrI;
                break;
            case "Garbage_truck":
                achievementId = E_AchievementID.GarbageTruck;
                break;
            case "Excavator":
                achievementId = E_AchievementID.Excavator;
                break;
            // Unknown keys return false, including an empty model name when PackageName is also
            // empty.
            default:
                achievementFound = false;
                break;
        }

        return achievementFound;
    }


    #endregion
}

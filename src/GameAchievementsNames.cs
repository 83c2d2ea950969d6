/// <summary>
/// Translates an achievement id into a fixed integer code from 5500 to 5550, one per listed id, and
/// into -1 for any id not listed.
/// </summary>
public class GameAchievementsNames
{
    #region Public methods


    /// <summary>
    /// Codes run without gaps in case order, so each code is 5500 plus the case's zero-based
    /// position; e.g. SportsCar, at position 22, gives 5522.
    /// </summary>
    public static int GetAchievementName(E_AchievementID achievementId)
    {
        // -1 is what comes back for an id with no case below, and it is never one of the listed
        // codes.
        int achievementName = -1;
        switch (achievementId)
        {
        // The first seven ids are not tied to any model and take 5500 through 5506.
        case E_AchievementID.CreatePhoto:
            achievementName = 5500;
            break;
        case E_AchievementID.CreateTwentyPhotos:
            achievementName = 5501;
            break;
        case E_AchievementID.CreateHundredPhotos:
            achievementName = 5502;
            break;
        case E_AchievementID.SharePhoto:
            achievementName = 5503;
            break;
        case E_AchievementID.ShareTwentyPhotos:
            achievementName = 5504;
            break;
        case E_AchievementID.ShareHundredPhotos:
            achievementName = 5505;
            break;
        case E_AchievementID.CompleteFiveDaVinci:
            achievementName = 5506;
            break;
        // From here, the 44 model ids follow in the same order as the keys in
        // GameAchievementsModels.GetAchievementIdFromModel, starting at 5507, so every id that
        // method can return has a code.
        case E_AchievementID.PaddleBoat:
            achievementName = 5507;
            break;
        case E_AchievementID.BoringMachine:
            achievementName = 5508;
            break;
        case E_AchievementID.AlternateRotation:
            achievementName = 5509;
            break;
        case E_AchievementID.Catapult:
            achievementName = 5510;
            break;
        case E_AchievementID.Hammer:
            achievementName = 5511;
            break;
        case E_AchievementID.LanternSystem:
            achievementName = 5512;
            break;
        case E_AchievementID.MirrorGrinder:
            achievementName = 5513;
            break;
        case E_AchievementID.PolishingMachine:
            achievementName = 5514;
            break;
        case E_AchievementID.PillarLifter:
            achievementName = 5515;
            break;
        case E_AchievementID.ReciprocatingMotion:
            achievementName = 5516;
            break;
        case E_AchievementID.WaterSaw:
            achievementName = 5517;
            break;
        case E_AchievementID.Ballista:
            achievementName = 5518;
            break;
        case E_AchievementID.CatapultBow:
            achievementName = 5519;
            break;
        case E_AchievementID.ChopperBlackJade:
            achievementName = 5520;
            break;
        case E_AchievementID.ChopperBrimstoneBeauty:
            achievementName = 5521;
            break;
        // SportsCar, which is also the id GetAchievementIdFromModel leaves when no key matches,
        // gives 5522.
        case E_AchievementID.SportsCar:
            achievementName = 5522;
            break;
        case E_AchievementID.TurtleSubmarine:
            achievementName = 5523;
            break;
        case E_AchievementID.Trevithick:
            achievementName = 5524;
            break;
        case E_AchievementID.Colt1911:
            achievementName = 5525;
            break;
        case E_AchievementID.M4A1:
            achievementName = 5526;
            break;
        case E_AchievementID.SWModel53:
            achievementName = 5527;
            break;
        case E_AchievementID.SlingsterDragster:
            achievementName = 5528;
            break;
        case E_AchievementID.MesserschmittBf109G6:
            achievementName = 5529;
            break;
        case E_AchievementID.StuG40AusfG:
            achievementName = 5530;
            break;
        case E_AchievementID.PzKpfwPantherAusfG:
            achievementName = 5531;
            break;
        case E_AchievementID.SupermarineSpitfireMkIXCXVI:
            achievementName = 5532;
            break;
        case E_AchievementID.PirateShip:
            achievementName = 5533;
            break;
        case E_AchievementID.StirlingEngine:
            achievementName = 5534;
            break;
        case E_AchievementID.BeamEngine:
            achievementName = 5535;
            break;
        case E_AchievementID.TyrannosaurusRex:
            achievementName = 5536;
            break;
        case E_AchievementID.Triceratops:
            achievementName = 5537;
            break;
        case E_AchievementID.Stegosaurus:
            achievementName = 5538;
            break;
        case E_AchievementID.SpaceStationMir:
            achievementName = 5539;
            break;
        case E_AchievementID.ClassicCar:
            achievementName = 5540;
            break;
        case E_AchievementID.Bismarck:
            achievementName = 5541;
            break;
        case E_AchievementID.P51CMustangMkIII:
            achievementName = 5542;
            break;
        case E_AchievementID.CoupeDragster:
            achievementName = 5543;
            break;
        case E_AchievementID.TigerIIAusfB:
            achievementName = 5544;
            break;
        case E_AchievementID.CraneTrailer:
            achievementName = 5545;
            break;
        case E_AchievementID.HondaCBR:
            achievementName = 5546;
            break;
        case E_AchievementID.FireTruck:
            achievementName = 5547;
            break;
        case E_AchievementID.FokkerDrI:
            achievementName = 5548;
            break;
        case E_AchievementID.GarbageTruck:
            achievementName = 5549;
            break;
        // Excavator closes the run at 5550, the last of the 44 model codes.
        case E_AchievementID.Excavator:
            achievementName = 5550;
            break;
        }
        
        return achievementName;
    }


    #endregion
}

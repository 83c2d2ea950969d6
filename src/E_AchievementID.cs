/// <summary>
/// Achievement ids numbered consecutively from 0 to 50, grouped by the themed sections marked in
/// the comments. The underlying type is int. Every value is written out explicitly, so inserting,
/// removing or reordering members does not change the number an existing member stands for. A new
/// achievement therefore needs its own unused value, and the next free one after the last member is
/// 51.
/// </summary>
public enum E_AchievementID : int
{
	#region Achievement Ids

	// Basic
	CreatePhoto = 0,
	CreateTwentyPhotos = 1,
	CreateHundredPhotos = 2,
	SharePhoto = 3,
	ShareTwentyPhotos = 4,
	ShareHundredPhotos = 5,

	// Da Vinci
	CompleteFiveDaVinci = 6,
	PaddleBoat = 7,
	BoringMachine = 8,
	AlternateRotation = 9,
	Catapult = 10,
	Hammer = 11,
	LanternSystem = 12,
	MirrorGrinder = 13,
	PolishingMachine = 14,
	PillarLifter = 15,
	ReciprocatingMotion = 16,
	WaterSaw = 17,

	// Medieval
	Ballista = 18,
	CatapultBow = 19,

	// Born to Ride
	ChopperBlackJade = 20,
	ChopperBrimstoneBeauty = 21,
	SportsCar = 22,
	TurtleSubmarine = 23,
	Trevithick = 24,

	// Guns & Combat
	Colt1911 = 25,
	M4A1 = 26,
	SWModel53 = 27,

	// Military
	SlingsterDragster = 28,
	MesserschmittBf109G6 = 29,
	StuG40AusfG = 30,
	PzKpfwPantherAusfG = 31,
	SupermarineSpitfireMkIXCXVI = 32,

	// Victorian
	PirateShip = 33,
	StirlingEngine = 34,
	BeamEngine = 35,

	// Prehistoric
	TyrannosaurusRex = 36,
	Triceratops = 37,
	Stegosaurus = 38,

	// Space
	SpaceStationMir = 39,

	// Classic
	ClassicCar = 40,
	Bismarck = 41,
	P51CMustangMkIII = 42,
	CoupeDragster = 43,
	TigerIIAusfB = 44,

	// Machinery
	CraneTrailer = 45,
	HondaCBR = 46,
	FireTruck = 47,
	FokkerDrI = 48,
	GarbageTruck = 49,
	Excavator = 50,
	
	#endregion //Achievement Ids
}

/// <summary>
/// Each member is a distinct single bit, so several platforms can be combined into one value with
/// bitwise OR.
/// </summary>
public enum DiffusionPlatform
{
    Custom = 0x0001,		//custom
    Facebook = 0x0002,		//fb
    Twitter = 0x0004,		//tw
    Weibo = 0x0008,			//weibo
    Message = 0x0010,		//sms
    Mail = 0x0020,			//email
    Print = 0x0040,			//print
    Copy = 0x0080,			//clipboard
    AssignToContact = 0x0100,
    SaveToCameraRoll = 0x0200,
    ReadingList = 0x0400,

    Flickr = 0x0800,
    Vimeo = 0x1000,
    TencentWeibo = 0x2000,
    AirDrop = 0x4000,

}

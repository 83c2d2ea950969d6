// Namespaces that files import and that hold nothing the game calls.
namespace SimpleJSON { }
namespace SA.IOSNative.Social { }
namespace SharedObjects { }
namespace Monzo { }
namespace Common { }
namespace ClassExtension { }
namespace ObjectExtension { }

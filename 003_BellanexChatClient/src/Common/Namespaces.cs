// Namespaces that the client's files import but hold no type of their own here.
namespace Common { }
namespace Container.Common { }
namespace AccessPointInterface { }
namespace AccessPointCommon.Models { }
namespace Bellanex.Utilities { }
namespace Bellanex.BackgroundRunner { }
namespace Bellanex.WebAPIClient { }
namespace Bellanex.Events { }
namespace Bellanex.Common.Messaging { }
namespace Bellanex.Interfaces.Utilities { }
namespace Bellanex.Chat.Common.InterprocessCommunication { }
namespace Bellanex.Chat.Common.Utilities { }
namespace Bellanex.ChatClient.Global { }
namespace Bellanex.ChatClient.Common { }

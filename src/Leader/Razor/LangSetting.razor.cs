using Radzen;
using Radzen.Blazor;
using Leader;

namespace Leader.Razor;

public partial class LangSetting
{

}

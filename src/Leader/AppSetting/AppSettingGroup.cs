/*
 * Declares an empty class in the AppSetting namespace, with no members.
 */
namespace AppSetting;

public class AppSettingGroup
{
}

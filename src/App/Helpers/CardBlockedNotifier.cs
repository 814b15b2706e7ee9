/*
 * Adds an error message naming the pupil when the school server marks their card blocked; an
 * unblocked card adds nothing.
 */
using Plugin.App.Extensions;
using SchoolRestClients.Models;

namespace Plugin.App.Helpers
{
    public static class CardBlockedNotifier
    {
        public static void ShowCardBlockedMessage(Child child)
        {
            if (child.IsCardBlocked)
            {
                PluginContext.Operations.AddErrorMessage($"Карта ученика {child.LastName} {child.FirstName} заблокирована");
            }
        }
    }
}

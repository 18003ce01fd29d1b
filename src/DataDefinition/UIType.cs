// Most scripts name the screens bare; this makes the one enum reachable from all of them.
global using DataDefinition.UI;

namespace DataDefinition.UI
{
    /// <summary>The game's screens, one of each open at a time (UIRoot).</summary>
    public enum UIType
    {
        UIcLoading,
        UIEnvelopTip,
        UIEnvelopeShow,
        UISignSeven,
        UISignTip,
        UIRedBagTip,
        UIGetFoodTip,
        UITask,
        UILuckyWheel,
        UIDog,
        UIShop,
        UICombine,
        UIActivity,
        UIKennel
    }
}

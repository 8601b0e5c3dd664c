/*
 * Save keys and resource kinds shared by the IGP_UI windows.
 */
namespace ZalsaZa.Consts
{
    public static class ConstSaves
    {
        public const string PanelGold_Color = "PanelGold_Color";
        public const string PanelDiamond_Color = "PanelDiamond_Color";
    }

    public enum E_TypeResourche
    {
        Gold,
        Diamond
    }
}

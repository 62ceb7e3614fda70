// Stand-in for Infragistics.Win.UltraWinGrid.Resources: the grid's replaceable built-in texts.
namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The grid's built-in texts; a program replaces them through <see cref="Customizer"/>.
    /// </summary>
    public static class Resources
    {
        private static readonly Shared.ResourceCustomizer customizer = new Shared.ResourceCustomizer();

        public static Shared.ResourceCustomizer Customizer
        {
            get { return customizer; }
        }
    }
}

// Namespaces of the graph framework that game files import and use nothing from yet.
namespace LanleVan.Vignette.GraphVariables
{
}

namespace LanleVan.Vignette.Encounters
{
}

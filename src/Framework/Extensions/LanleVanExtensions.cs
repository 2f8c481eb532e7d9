// The namespace that several framework files import; nothing in it is used yet.
namespace LanleVan.Extensions
{
}

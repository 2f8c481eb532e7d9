/*
 * Contract for filling an array of TrackedInput; ref lets an implementer replace the array itself.
 */
namespace LanleVan.Framework.InputManagement
{
    public interface IInputCollector
    {
        void CollectInput(ref TrackedInput[] inputs);
    }
}

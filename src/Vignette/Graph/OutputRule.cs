namespace LanleVan.Vignette.Graph
{
    /// <summary>
    /// Whether a node's number of outputs is fixed by its type or variable, one per child.
    /// </summary>
    public class OutputRule
    {
        private OutputRule(bool isVariable)
        {
            IsVariable = isVariable;
        }

        public bool IsVariable { get; private set; }

        public static OutputRule Variable()
        {
            return new OutputRule(true);
        }

        public static OutputRule Fixed()
        {
            return new OutputRule(false);
        }
    }
}

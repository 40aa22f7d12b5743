namespace IXVEVO.Doc
{
    /// <summary>
    /// Document ID type
    /// </summary>
    public enum DocumentType
    {
        /// <summary>
        /// Points to a HTML page directly
        /// </summary>
        html = 0,

        /// <summary>
        /// Points to a category, for accessing sub categories and subpages
        /// </summary>
        category = 1,

        /// <summary>
        /// Points to a cheetah page
        /// </summary>
        cheetah = 2,

        /// <summary>
        /// Points to a PDF document
        /// </summary>
        pdf = 3
    }
}

using System.Collections.Generic;

namespace Caltavex.Common.Classifier
{
    /// <summary>
    /// The classifications that applied to one incident.
    /// </summary>
    public class ClassificationBinder
    {
        private readonly List<Classification> classifications_ = new List<Classification>();

        /// <summary>
        /// Adds a classification that applied.
        /// </summary>
        public void AddClassification(Classification classification)
        {
            classifications_.Add(classification);
        }

        /// <summary>
        /// Returns the classifications, in the order they were added.
        /// </summary>
        public IList<Classification> GetClassifications()
        {
            return classifications_;
        }

        /// <summary>
        /// Returns every tag of every classification once, in order of appearance.
        /// </summary>
        public List<string> GetClassificationSum()
        {
            List<string> sum = new List<string>();
            foreach (Classification classification in classifications_)
            {
                if (classification.Tags == null)
                {
                    continue;
                }
                foreach (string tag in classification.Tags)
                {
                    if (!sum.Contains(tag))
                    {
                        sum.Add(tag);
                    }
                }
            }
            return sum;
        }
    }
}

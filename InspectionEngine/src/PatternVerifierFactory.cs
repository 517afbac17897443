using Caltavex.Backend.Agent.Controller.Classifier.Verifiers;
namespace Caltavex
{
    using System;
    using System.Collections.Generic;

    using static Caltavex.Common.Policy.Inspector.TokenizationRule;

    using Caltavex.Utils;

    /// <summary>
    /// Maps verifier data to an IPatternVerifier: the two built-in verifiers are recognised by full
    /// type name, and any other type is loaded by reflection.
    /// </summary>
    public static class PatternVerifierFactory
    {
        #region Fields

        private static string _luhnVerifierTypeName;
        private static string _SAIdVerifierTypeName;

        #endregion Fields

        #region Methods
        #region Static Public Methods

        /// <summary>
        /// Initializes the known verifier type names.
        /// </summary>
        static PatternVerifierFactory()
        {
            _luhnVerifierTypeName = typeof(LuhnVerifier).FullName;
            _SAIdVerifierTypeName = typeof(SouthAfricanIdNumberVerifier).FullName;
        }

        ///<summary>
        ///  Retrieves an instance of IPatternVerifier according the given information
        ///</summary> 
        ///<param name="verifierData">The data according to which the IPatternVerifier will be created</param>     
        ///<returns> An instance of IPatternVerifier </returns>                    
        public static IPatternVerifier GetVerifier(TokenVerifier verifierData)
        {
            // The comparison is ordinal and case-sensitive, so the stored Type must equal the full
            // type name exactly.
            if (String.Compare(verifierData.Type, _luhnVerifierTypeName) == 0)
            {
                return _CreateLuhnVerifier(verifierData.GetVerifierArgs());
            }

            if (String.Compare(verifierData.Type, _SAIdVerifierTypeName) == 0)
            {
                return new SouthAfricanIdNumberVerifier();
            }

            // if reached this point then it s not known verifier type
            return _CreateVerifierDynamically(verifierData);
        }
        #endregion Static Public Methods

        #region Internal Methods

        /// <summary>
        /// Creates a LuhnVerifier instance.
        /// </summary>
        /// <param name="args">LuhnVerifier creation arguments</param>
        private static IPatternVerifier _CreateLuhnVerifier(IDictionary<string, string> args)
        {
            // build multiplication vector
            string[] multiplicationVectorStr = args["multiplicationVector"].Split(new char[] { ',' });
            // Example: "2,1,2" gives the vector {2, 1, 2}. Spaces around entries are accepted by
            // Int32.Parse, but an empty entry such as "2,,1" throws FormatException.
            int[] multiplicationVector = new int[multiplicationVectorStr.Length];
            for (int i = 0; i < multiplicationVectorStr.Length; ++i)
            {
                // A missing argument key throws KeyNotFoundException, and a malformed number
                // throws FormatException; neither is caught here.
                multiplicationVector[i] = Int32.Parse(multiplicationVectorStr[i]);
            }

            // build the devision number
            int divisionNumber = Int32.Parse(args["devisionNumber"]);

            // build sum2Digits flag                        
            bool sum2Digits = Boolean.Parse(args["sumTwoDigitMultiplicationResult"]);

            return new LuhnVerifier(multiplicationVector, divisionNumber, sum2Digits);
        }

        /// <summary>
        /// Creates an external verifier instance.
        /// </summary>
        /// <param name="verifierData">Verifier data</param>
        private static IPatternVerifier _CreateVerifierDynamically(TokenVerifier verifierData)
        {
            // Builds an unknown verifier by reflection, passing the verifier arguments to its
            // constructor.
            Type verifierType = ReflectionUtils.GetType(verifierData.Type, verifierData.Assembly);
            IDictionary<string, string> args = verifierData.GetVerifierArgs();
            object[] argsArray = null;
            if (args != null)
            {
                argsArray = new object[args.Count];
                int i = 0;
                foreach (string argValue in args.Values)
                {
                    // Only the argument values are passed, in dictionary enumeration
                    // order, and a constructor must match that count of strings.
                    argsArray[i] = argValue;
                    ++i;
                }
            }
            // A null argsArray selects the parameterless constructor.
            return (IPatternVerifier)Activator.CreateInstance(verifierType, argsArray);
        }
        #endregion Internal Methods
        #endregion Methods
    }
}

/*
 * Turns a token verifier description into an IPatternVerifier. GetVerifier compares the
 * description's type name with the full names of LuhnVerifier and SouthAfricanIdNumberVerifier,
 * which the static constructor caches once. A Luhn verifier is built from three named arguments
 * and the South African one takes none. Any other type name is loaded by reflection and
 * constructed with the argument strings.
 */
using System;
using System.Collections.Generic;
using static Caltavex.Common.Policy.Inspector.TokenizationRule;
using Caltavex.Utils;
namespace Caltavex.Backend.Agent.Controller.Classifier.Verifiers
{
    public static class PatternVerifierFactory
    {
        static PatternVerifierFactory()
        {
            _luhnVerifierTypeName = typeof(LuhnVerifier).FullName;
            _SAIdVerifierTypeName = typeof(SouthAfricanIdNumberVerifier).FullName;
        }
        public static IPatternVerifier GetVerifier(TokenVerifier verifierData)
        {
            // String.Compare here is case-sensitive, so the type name must match the full name
            // exactly, namespace included.
            if (String.Compare(verifierData.Type, _luhnVerifierTypeName) == 0)
            {
                return _CreateLuhnVerifier(verifierData.GetVerifierArgs());
            }
            else if (String.Compare(verifierData.Type, _SAIdVerifierTypeName) == 0)
            {
                return new SouthAfricanIdNumberVerifier();
            }
            return _CreateVerifierDynamically(verifierData);
      
        }

        private static IPatternVerifier _CreateLuhnVerifier(IDictionary<string, string> args)
        {
            // The vector is comma-separated integers, e.g. "1,2,1,2" gives {1,2,1,2}; int.Parse
            // accepts surrounding spaces but throws on any other text, as bool.Parse does below.
            string[] parts = args["multiplicationVector"].Split(',');
            int[] multiplicationVector = new int[parts.Length];
            for(int i=0;i<parts.Length;i++)
            {
                multiplicationVector[i] = int.Parse(parts[i]);
            }
            int devisionNumber = int.Parse(args["devisionNumber"]);
            bool sumTwoDigitMultiplicationResult = bool.Parse(args["sumTwoDigitMultiplicationResult"]);
            return new LuhnVerifier(multiplicationVector,devisionNumber,sumTwoDigitMultiplicationResult);
        }


        private static IPatternVerifier _CreateVerifierDynamically(TokenVerifier verifierData)
        {
            Type type = ReflectionUtils.GetType(verifierData.Type, verifierData.Assembly);
            IDictionary<string, string> args = verifierData.GetVerifierArgs();
            // Left null when there are no arguments, which makes Activator.CreateInstance use the
            // parameterless constructor.
            object[] ctorParamsArr = null;
            if (args != null)
            {
                ctorParamsArr = new object[args.Count];
                int index = 0;
                foreach (string key in args.Keys)
                {
                    // The constructor is given the argument values, in the
                    // dictionary's enumeration order; each parameter must take a string.
                    ctorParamsArr[index] = args[key];
                    index++;
                }
            }
            return (IPatternVerifier)Activator.CreateInstance(type, ctorParamsArr);
        }
        private static string _luhnVerifierTypeName;
        private static string _SAIdVerifierTypeName;
    }
}

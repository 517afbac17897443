using System;
using System.Collections.Generic;

using Caltavex.Common;
using Caltavex.Common.InspectorEntities;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    //for our sample work, let's define it here.
    [Serializable]
    public class SampleBasePredicate
    {
        private int _nID;
        private String _sText;

        //could be sent in constructor by the creator, mutable means being able to drag and drop changes to the actual object.
        private bool _mutable;

        //these are defined here, to be set by the creators, and for easy recognition
        protected PredicateTypes _MyType;

        public SampleBasePredicate(int nID, String sObjectText)
            : this(nID, sObjectText, false)
        {
        }

        /// <summary>
        /// A new predicate starts as Token; subclasses overwrite _MyType after this runs.
        /// </summary>
        public SampleBasePredicate(int nID, String sObjectText, bool bMutable)
        {
            _nID = nID;
            _sText = sObjectText;
            _MyType = PredicateTypes.Token;
            _mutable = bMutable;
        }

        public int nID
        {
            get { return _nID; }
            set { _nID = value; }
        }

        public String sName
        {
            get { return _sText; }
            set { _sText = value; }
        }

        /// <summary>
        /// Read-only, so mutability can only be chosen when the predicate is built.
        /// </summary>
        public bool Mutable
        {
            get { return _mutable; }
        }

        public PredicateTypes MyType
        {
            get { return _MyType; }
        }
    }

    //Special complex predicates has several different behaviors than a regular predicate
    //first of all, it can by definition support several operators - AND,OR,XOR,NAND etc.
    //thus it should no be represented by a simple identifier, but also by operator.
    //also it will propably include other predicates into, that should be accessable for manipulation, for example they could be treated as disjunction
    //or new repository members, in any case they should be able to be dragged.
    [Serializable]
    public class SampleComplexPredicate : SampleBasePredicate
    {
        private PredicateOps _Operator;
        private List<SampleBasePredicate> _Predicates;

        /// <summary>
        /// This calls the two-argument base constructor, so a complex predicate is never mutable.
        /// It also starts with an empty child list, not null.
        /// </summary>
        public SampleComplexPredicate(int nID, String sObjectText, PredicateOps nOperator)
            : base(nID, sObjectText)
        {
            _Operator = nOperator;
            // This replaces the Token type set by the base constructor, so MyType reports Complex.
            _MyType = PredicateTypes.Complex;
            _Predicates = new List<SampleBasePredicate>();
        }

        //properties used by editors, to show the operator.
        public PredicateOps Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        //properties used by editors, to create this list 
        public List<SampleBasePredicate> Predicates
        {
            get { return _Predicates; }
            set { _Predicates = value; }
        }
    }
}

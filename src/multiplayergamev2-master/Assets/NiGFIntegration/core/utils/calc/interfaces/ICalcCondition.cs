/*
 * Serializable condition exposing an operator, a CalcVarBase and an IComparable value; check
 * returns a bool, and listeners receive the condition.
 */
using ni.serialization;

namespace ni.utils.calc { 
    
    using System;

    public delegate void DelegateVarChanged(ICalcCondition condition);
    
    public interface ICalcCondition : ISerializable {
        bool check();

        void startListen(DelegateVarChanged varChanged);
        void stopListen();

        string getOp();
        CalcVarBase getCalcVar();
        IComparable getValue();
    }
}

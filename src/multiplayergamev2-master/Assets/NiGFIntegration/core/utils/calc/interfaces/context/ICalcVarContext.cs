/*
 * Serializable store of calc variables looked up by name, with commit, rollback and operation
 * lists per action tag, and test facades linked to a parent context.
 */
using System.Collections.Generic;

using ni.serialization;
using ni.utils.str;

namespace ni.utils.calc.context {
    
    public interface ICalcVarContext : ISerializable {
        void addVariable(CalcVarBase calcVar);
        CalcVarBase getVariable(Str name);

        void commit(Str actionTag);
        void rollback(Str actionTag);

        List<CalcVarOperation> getOperations(Str actionTag);

        ICalcVarContext createTestFacade(ICalcVarContext parentContext);

        ICalcVarContext getParentContext();
    }

}

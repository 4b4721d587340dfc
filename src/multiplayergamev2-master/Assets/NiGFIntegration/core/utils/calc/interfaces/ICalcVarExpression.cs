/*
 * Expression contract: calculate computes, and getResult returns a CalcVarBase.
 */
namespace ni.utils.calc {
    public interface ICalcVarExpression {
        void calculate();
        CalcVarBase getResult();
    }
}

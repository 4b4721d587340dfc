/*
 * Turns a semicolon-separated list of variable operations, read from JSON, into queued assignments
 * on logic variables, and runs them all each time the action is processed. loadFromJson hands each
 * piece to processOperation, which picks one operator and calls process with the matching factory.
 * process builds an expression from the target variable and a right-hand operand, then wraps it in
 * a Set operation on the target. A right-hand side starting with "$" names another logic variable,
 * which is tracked through a rule; anything else is parsed as a literal value.
 */
using ni.serialization;
using ni.game.logic.features;
using ni.ee;
using ni.@async;
using ni.utils.str;
using ni.utils.calc;
using ni.utils.math;
using ni.algo.collection;
using System.Collections.Generic;
using ni.ee.components;
using System;

namespace ni.game.logic.actions
{
    public class ChangeVariablesAction : ActionBase
    {
        /// <summary>
        /// Factory that builds the expression for one operator from a scratch result variable and
        /// the two operands.
        /// </summary>
        private delegate ICalcVarExpression OPDelegate(CalcVarBase varyResult, VariableExpression left, VariableExpression right);

        /// <summary>
        /// Set operations in parse order; the process override commits them in this order.
        /// </summary>
        private AutoArray<CalcVarOperation> myExpressions = new AutoArray<CalcVarOperation>(8);
        /// <summary>
        /// Holds the operand variable built for each parsed piece: a literal, or the float copy fed
        /// by a rule for a "$" reference.
        /// </summary>
        public List<CalcVarBase> myVariables = new List<CalcVarBase>();
        
        public ChangeVariablesAction()
        {
        }

        /// <summary>
        /// Returns a new instance with no parsed operations; nothing from this instance is copied.
        /// </summary>
        public override ActionBase createInstance()
        {
            return new ChangeVariablesAction();
        }

        private static readonly Str strRule = Str.create("rule");
        private static readonly Str strResult = Str.create("result");

        /// <summary>
        /// Only the first two pieces of the split are used, so "a+b+c" behaves like "a+b". For
        /// "score+5", the target is "score" and the literal "5" becomes the right operand.
        /// </summary>
        private void process(string expression, char op, OPDelegate opDelegate)
        {
            LogicManager logic = Core.logicManager;
            string[] res = expression.Split(op);

            CalcVarBase vary;
            CalcVarBase operant;
            
            // "$" marks a reference to another logic variable. For example, "score+$bonus" reads
            // the variable "bonus".
            if (res[1].StartsWith("$"))
            {
                vary = Core.logicManager.getVariable(Str.create(res[1].Substring(1)));                
                // The float copy takes the name of the target (res[0]) and starts from the
                // referenced variable's current value.
                operant = new CalcVarFloat (Str.create (res [0]), TypeConvert.asFloat (vary.getValue ()), 0, string.Empty);
                CalcRule rule = logic.addRule (strRule, new ni.utils.calc.CalcVarBase[]{ vary }, operant);
                // Each time the rule is evaluated, the operand is recomputed as the referenced
                // variable's value, converted to float.
                rule.delegateCalcFunction = delegate() {
                    float f = TypeConvert.asFloat (vary.getValue ());
                    return (float)f;
                };
            }
            else
            {
                vary = CalcVarBase.createFromStringValue (Str.create (res [0]), res [1]);
                operant = vary;                
            }

            // Scratch variable that the expression writes its result into before the Set operation
            // stores it in the target.
            CalcVarBase varyResult = CalcVarBase.createFromStringValue (strResult, "0");
            ICalcVarExpression expr = opDelegate (varyResult, 
                                                    new VariableExpression (logic.getVariable (Str.create (res [0]))), 
                                                    new VariableExpression (vary));
            myExpressions.add (new CalcVarOperation.Set (logic.getVariable (Str.create (res [0])), expr));
            myVariables.Add(operant);
        }

        private ICalcVarExpression createAddOperation(CalcVarBase varyResult, VariableExpression left, VariableExpression right)
        {
            return new AddExpression(varyResult, left,  right);
        }

        private ICalcVarExpression createMinusOperation(CalcVarBase varyResult, VariableExpression left, VariableExpression right)
        {
            return new MinusExpression(varyResult, left,  right);
        }

        private ICalcVarExpression createMulOperation(CalcVarBase varyResult, VariableExpression left, VariableExpression right)
        {
            return new MulExpression(varyResult, left,  right);
        }

        private ICalcVarExpression createAssignmentOperation(CalcVarBase varyResult, VariableExpression left, VariableExpression right)
        {
            return new AssignmentExpression(varyResult, right);
        }

        /// <summary>
        /// Checks run in a fixed order: '+' wins over everything, and '-' is used only when there
        /// is no '='. So "a=b-1" assigns the literal "b-1", and "a*2" reaches the '*' branch only
        /// because it has none of the others. A piece with none of these characters, such as the
        /// empty piece after a trailing ';', is skipped.
        /// </summary>
        private void processOperation(string expression)
        {
            if (expression.Contains("+"))
            {
                process(expression, '+', createAddOperation);
            }
            else if (expression.Contains("-") && !expression.Contains("="))
            {
                process(expression, '-', createMinusOperation);
            }
            else if (expression.Contains("="))
            {
                process(expression, '=', createAssignmentOperation);
            }
            else if (expression.Contains("*"))
            {
                process(expression, '*', createMulOperation);
            }
        }

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson (json);
            {
                string variables = json.getString("variables", string.Empty);
                // An empty or missing "variables" value gives one empty piece, which adds no
                // operation.
                string[] parts = variables.Split(';');
                foreach (string part in parts)
                {
                    processOperation(part);
                }
            }
        }

        public override void process(FeatureBase feature, VersionedEntity entity, VoidDelegate complete)
        {
			base.process (feature, entity, complete);
            // Commits every parsed operation, then signals completion at once; nothing here waits.
            for (int i = 0; i < myExpressions.size(); ++i)
            {
                myExpressions[i].commit();
            }
            complete();
        }
    }

} // namespace ni.game.logic.actions

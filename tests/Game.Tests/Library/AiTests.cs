/*
 * Unit tests of the AI library, run in-process: a stack-based state machine, utility evaluators
 * and scores, a creature's body substances, and steering helpers. Each test builds its objects
 * directly and checks computed numbers. The wander test seeds Unity's Random with 7, so the
 * jittered targets repeat from run to run.
 */
using System.Collections.Generic;
using System.Linq;
using ni.ai.creature;
using ni.ai.fsm;
using ni.ai.steering;
using ni.ai.steering.velocity;
using ni.ai.utility;
using ni.ai.utility.evaluators;
using ni.tween.ease;
using UnityEngine;
using Xunit;

namespace Game.Tests.Library
{
    public class AiTests
    {
        [Fact]
        public void StateMachineRunsTheTopStateAndReturnsToTheOneUnderItWhenPopped()
        {
            // Records the order in which state functions run, one entry per update.
            List<string> ran = new List<string>();
            StackBasedFSM fsm = new StackBasedFSM();
            StackBasedFSM.StateFunction idle = () => ran.Add("idle");
            StackBasedFSM.StateFunction hunt = () => ran.Add("hunt");
            StackBasedFSM.StateFunction flee = () => ran.Add("flee");

            fsm.update(); // no state: nothing runs
            fsm.pushState(idle);
            fsm.update();
            fsm.pushState(hunt);
            fsm.pushState(hunt); // the same state on top is not pushed twice
            fsm.update();
            fsm.replaceState(flee);
            fsm.update();
            Assert.Same(flee, fsm.popState());
            fsm.update();
            // Trace: idle runs, hunt is pushed once and runs, flee replaces hunt and runs, then
            // popping flee makes idle run again.
            Assert.Equal(new[] { "idle", "hunt", "flee", "idle" }, ran);
        }

        [Fact]
        public void UtilityScoresOptionsThroughCurvesAndTheBestCombinedScoreWins()
        {
            // hunger rises linearly to 1 over 0..10 hours; fear is flat 0.3 and then climbs from 0.3 to 1 over 5..10 m of closeness
            Evaluator hunger = new Evaluator(new Vector2(0, 0), new Vector2(10, 1), EaseLinear.easeNone);
            CompositeEvaluator fear = new CompositeEvaluator();
            fear.addEvaluator(new Evaluator(new Vector2(0, 0.3f), new Vector2(5, 0.3f), EaseLinear.easeNone));
            fear.addEvaluator(new Evaluator(new Vector2(5, 0.3f), new Vector2(10, 1), EaseLinear.easeNone));
            Assert.Equal(0.5f, hunger.evaluate(5), 4);
            Assert.Equal(1f, hunger.evaluate(40), 4); // clamped to the curve's end
            Assert.Equal(0.3f, fear.evaluate(2), 4);
            // At 9 the second curve applies: 0.3 + 0.7 × (9 − 5) / 5 = 0.86.
            Assert.Equal(0.86f, fear.evaluate(9), 4);

            Utility eat = new Utility(hunger.evaluate(6), 1);  // 0.6
            Utility run = new Utility(fear.evaluate(9), 0.5f); // 0.43
            Utility rest = new Utility(2);                      // clamped to 1, weight 1
            rest.Weight = 0.4f;                                  // re-weighted: 0.4
            // Combined scores are 0.6 for eat, 0.43 for run and 0.4 for rest, so Max, which
            // compares Utility values, picks eat.
            Assert.Same(eat, new[] { run, eat, rest }.Max());
            run.Weight = 1;                                      // the combined score follows its weight: 0.86
            Assert.Same(run, new[] { run, eat, rest }.Max());
            Assert.True(run > eat && rest < eat);
        }

        private class Animal : Creature
        {
            public Animal()
            {
                addFlesh(new Substance(50, 0.5, 0.01, 1, 1));  // loses 1% of its flesh a day, starves at half
                addFluids(new Substance(50, 0.1, 0.05, 1, 1)); // loses 5% of the flesh's weight in fluid a day, dies at -10%
            }
        }

        [Fact]
        public void CreatureDrinksBackToNormalAndDiesOfThirstWhenItDoesNotDrink()
        {
            // Seconds in a day: 86 400.
            const double day = 24 * 60 * 60;
            Animal animal = new Animal();
            animal.update(day);
            Assert.True(animal.IsAlive);
            // One day without drinking: dehydration 0.05, and flesh 50 less 1%, which is 49.5.
            Assert.Equal(0.05, animal.Dehydration, 6);
            Assert.Equal(49.5, animal.Flesh, 6);
            animal.drink(10); // more than it lost: capped at its normal
            Assert.Equal(animal.FluidNormal, animal.Fluid);

            // Starting again from the normal fluid level, each day costs about 5% of roughly 49
            // units of flesh, close to 2.4 units. The fluid stays above 45 for two days and falls
            // below it on the third.
            animal.update(day);
            animal.update(day);
            Assert.True(animal.IsAlive);
            animal.update(day); // below 45 units of fluid
            Assert.False(animal.IsAlive);
            animal.update(day); // the dead don't age
            // Five updates were made, but the age holds at four days because the last update came
            // after death.
            Assert.Equal(4 * day, animal.AgeInSeconds);
        }

        [Fact]
        public void WanderingAgentMovesAlongTargetsOnItsWanderCircleAndArrivesWhereItSeeks()
        {
            Random.InitState(7);
            const float radius = 1.2f, distance = 2f, maxSpeed = 3f, dt = 0.1f;
            WanderJitterController jitter = new WanderJitterController(radius, distance, 40f);
            jitter.init();
            WanderController wander = new WanderController(4f, 1.5f, 0.4f);
            Vector3 position = Vector3.zero;
            Vector3 direction = Vector3.right;
            for (int i = 0; i < 100; i++)
            {
                Vector3 target = jitter.calculate(position, direction, dt);
                // Each jittered target lies on a circle of radius 1.2 centred 2 units ahead of the
                // agent along its direction.
                Assert.Equal(radius, (target - (position + direction * distance)).magnitude, 3);
                Vector3 velocity = SteeringVelocityUtils.seek(position, target, maxSpeed);
                // Seek returns full speed toward the target, so each step moves 0.3.
                Assert.Equal(maxSpeed, velocity.magnitude, 3);
                position += velocity * dt;
                direction = velocity.normalized;

                float orientation = SteeringVelocityUtils.vectorToOrientation(direction);
                Vector3 far = wander.calculate(position, orientation);
                Vector3 centre = position + SteeringVelocityUtils.orientationToVector(orientation) * 1.5f;
                // Wander places its point 4 from a centre 1.5 ahead along the orientation, which
                // is turned to a vector and back.
                Assert.Equal(4f, (far - centre).magnitude, 3);
            }
            Assert.True(position.magnitude > 1f); // it went somewhere, at most maxSpeed a step
            // 100 steps × 3 × 0.1 gives 30 as the farthest possible distance.
            Assert.True(position.magnitude <= 100 * maxSpeed * dt);

            // arriving: full speed far away, slower inside the slow radius, stopped inside the target radius
            Vector3 goal = new Vector3(10, 0, 0);
            Assert.Equal(maxSpeed, SteeringVelocityUtils.arrive(Vector3.zero, goal, 0.5f, 4f, maxSpeed).magnitude, 4);
            // At x = 8 the goal is 2 away, inside the slow radius of 4, so the speed is 3 × 2 / 4
            // = 1.5. At 9.8 it is 0.2 away, inside 0.5, so the velocity is zero.
            Assert.Equal(maxSpeed / 2, SteeringVelocityUtils.arrive(new Vector3(8, 0, 0), goal, 0.5f, 4f, maxSpeed).x, 4);
            Assert.Equal(Vector3.zero, SteeringVelocityUtils.arrive(new Vector3(9.8f, 0, 0), goal, 0.5f, 4f, maxSpeed));
            // A neighbour 10 away gives no push, while one 3 away on +x pushes back along −x.
            Assert.Equal(Vector3.zero, SteeringVelocityUtils.separation(Vector3.zero, 1, goal, 1, 5, 2));
            Assert.True(SteeringVelocityUtils.separation(Vector3.zero, 1, new Vector3(3, 0, 0), 1, 5, 2).x < 0);
        }
    }
}

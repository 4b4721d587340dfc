using ni.time;
using System.Collections.Generic;

namespace ni.tween
{
    public static class TweenEngine
    {
        // Collection with all the tweens in engine
        private static List<ITween> myTweens = new List<ITween>();
        private static HashSet<ITween> myTweensSet = new HashSet<ITween>();

        //
        // Add tween to collection
        //
        // INPUT:   tween - tween to be added
        //
        // OUTPUT:  ITween - pointer on added to collection tween
        //
        public static ITween addTween(ITween tween)
        {
            if (!myTweensSet.Contains(tween))
            {
                myTweens.Add(tween);
                myTweensSet.Add(tween);
            }
            return tween;
        }

        //
        // Remove tween from collection
        //
        // INPUT:   tween - tween to be removed
        //
        // OUTPUT:  <none>
        //
        public static void removeTween(ITween tween)
        {
            myTweens.Remove(tween);
            myTweensSet.Remove(tween);
        }

        //
        // Return count of tweens in collection
        //
        // INPUT:   <none>
        //
        // OUTPUT:  int  - count of tweens
        //
        public static int getCount()
        {
            return myTweens.Count;
        }

        //
        // Destroying gameplay tweens in tweens colection
        public static void destroyGameplayTweens()
        {
            for (int i = myTweens.Count - 1; i >= 0; i--)
            {
                var t = myTweens[i];
                if (t.isUseGameplayTime())
                {
                    myTweens.RemoveAt(i);
                    myTweensSet.Remove(t);
                }
            }
        }

        //
        // Update all the tweens in collection
        //
        // INPUT:   <none>
        //
        // OUTPUT:  <none>
        //
        public static void update()
        {
            for (int i = myTweens.Count - 1; i >= 0; i--)
            {
                var tween = myTweens[i];

                // Destroy tween's which is complited
                if (tween.isCompleted())
                {
                    myTweens.RemoveAt(i);
                    myTweensSet.Remove(tween);
                    continue;
                }

                // Update tween with delta time
                tween.update(TimeManager.getDeltaTime(tween.isUseGameplayTime()));
            }
        }
    }
}

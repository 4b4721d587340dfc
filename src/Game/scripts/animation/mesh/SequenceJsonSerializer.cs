/*
 * Holds an animation sequence's frames, parts and linked sequences, plus a list of key frames that
 * the methods query and edit by frame number and by MeshAnimator part. The query methods append
 * matches to a list the caller supplies. removeKeyFrames deletes by frame, re-sorts the remaining
 * key frames in ascending frame order with the shared comparator, and then resets every remaining
 * key frame.
 */
using ni.algo.collection;
using ni.serialization;
using System.Collections.Generic;

namespace ni.animation.mesh {
    public class Sequence {
        public int myIndex;
        public int myFPS;
        public Frame[] myFrames;
        public AutoArray<Sequence> myCameras;
        public List<SequencePart> mySequenceParts;
        public Sequence myInSequence;
        public Sequence myOutSequence;
        public SequencePart myShadow;
        public ni.async.BoolDelegate myEndOfAnimation;
        public AutoArray<KeyFrame> myKeyFrames;
        public int myFramesCountForComposite;
        public ni.utils.str.Str myMainSequenceName;
        /// <summary>
        /// A single comparator instance is shared by all sequences, since it orders only by frame
        /// and needs no per-instance state.
        /// </summary>
        private static KeyFrameIndexComparator myKeyFrameIndexComparator = new KeyFrameIndexComparator();
        public Sequence() {
        }
        /// <summary>
        /// Returns 0 when there are no key frames; otherwise returns the largest myFrame, but never
        /// less than the -1 starting value. For example, frames 3, 7 and 5 give 7.
        /// </summary>
        public int getLastKeyFrameIndex() {
            if (myKeyFrames == null || myKeyFrames.size() == 0) {
                return 0;
            }
            int result = -1;
            for (int i = 0; i < myKeyFrames.size(); ++i) {
                KeyFrame keyFrame = myKeyFrames[i];
                if (keyFrame.myFrame > result) {
                    result = keyFrame.myFrame;
                }
            }
            return result;
        }
        public void removeKeyFrames(int frameIndex) {
            if (myKeyFrames == null || myKeyFrames.size() == 0) {
                return;
            }
            // Walks backwards so that removing index i does not shift the entries still to be
            // checked. With frames 2, 4, 4 and frameIndex 4, index 2 and then index 1 are removed,
            // and frame 2 is left.
            for (int i = myKeyFrames.size() - 1; i >= 0; i--) {
                if (myKeyFrames[i].myFrame == frameIndex) {
                    myKeyFrames.removeByIndex(i);
                }
            }
            myKeyFrames.sort(myKeyFrameIndexComparator);
            _resetKeyFrames();
        }
        /// <summary>
        /// Appends every key frame at frameIndex to keyFrames without clearing it first, so
        /// repeated calls accumulate. The overloads below filter by part (compared by reference) or
        /// by both part and frame.
        /// </summary>
        public void loadKeyFrames(int frameIndex, AutoArray<KeyFrame> keyFrames) {
            if (myKeyFrames == null || myKeyFrames.size() == 0) {
                return;
            }
            for (int i = 0; i < myKeyFrames.size(); ++i) {
                KeyFrame keyFrame = myKeyFrames[i];
                if (keyFrame.myFrame == frameIndex) {
                    keyFrames.add(keyFrame);
                }
            }
        }
        public void loadKeyFrames(MeshAnimator part, AutoArray<KeyFrame> keyFrames) {
            if (myKeyFrames == null || myKeyFrames.size() == 0) {
                return;
            }
            for (int i = 0; i < myKeyFrames.size(); ++i) {
                KeyFrame keyFrame = myKeyFrames[i];
                if (keyFrame.myPart == part) {
                    keyFrames.add(keyFrame);
                }
            }
        }
        public void loadKeyFrames(int frameIndex, MeshAnimator part, AutoArray<KeyFrame> keyFrames) {
            if (myKeyFrames == null || myKeyFrames.size() == 0) {
                return;
            }
            for (int i = 0; i < myKeyFrames.size(); ++i) {
                KeyFrame keyFrame = myKeyFrames[i];
                if (keyFrame.myPart == part && keyFrame.myFrame == frameIndex) {
                    keyFrames.add(keyFrame);
                }
            }
        }
        public void _resetKeyFrames() {
            for (int i = 0; i < myKeyFrames.size(); ++i) {
                myKeyFrames[i]._reset();
            }
        }
    }

    public class KeyFrameIndexComparator: IComparer<KeyFrame> {
        public KeyFrameIndexComparator() {
        }
        public int Compare(KeyFrame a, KeyFrame b) {
            return a.myFrame > b.myFrame ? 1 : a.myFrame == b.myFrame ? 0 : -1;
        }
    }
}

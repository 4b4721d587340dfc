/*
 * A per-job key-value store passed to every step. get throws KeyNotFoundException for a missing
 * key and does not fall back to the parent, which is only stored and returned.
 */
using System.Collections.Generic;

namespace ni.async {
    public class JobBlackboard {
        private JobBlackboard myParentBlackboard;
        private Dictionary<string, object> myDictionary = new Dictionary<string, object>();

        public JobBlackboard() {
        }

        public object get(string key) {
            return myDictionary[key];
        }

        public void set(string key, object value) {
            myDictionary[key] = value;
        }

        public object getParent() {
            return myParentBlackboard;
        }

        public void setParent(JobBlackboard parentBlackboard) {
            myParentBlackboard = parentBlackboard;
        }
    }
}

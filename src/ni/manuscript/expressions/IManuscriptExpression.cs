/*
 * Serializable manuscript step that runs against a Manuscript with a frame delta time, reports its
 * command and label, and can be created anew or cleared.
 */
using ni.game.based;

namespace ni.manuscript.expressions {

    using ni.serialization;

    public interface IManuscriptExpression : ISerializable {
        bool execute(Manuscript script, float deltaTime);
        
        string getCommand();
        string getLabel();

        IManuscriptExpression create();

        void clear();
    }

}

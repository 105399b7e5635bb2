/*
 * Declares NPC as an Actor subclass that adds no members.
 */
namespace VELRALIX {
    public class NPC : Actor {
    }
}

/*
 * Chooses whether a named event resets itself after releasing a waiter or stays set.
 */
namespace SharedMemoryLib {
    public enum EventResetMode {
        AutoReset,
        ManualReset
    }
}

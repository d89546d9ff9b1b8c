using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Events
{
    /// <summary>
    /// Steps are unsigned, so events can only be incremented, never decremented. Fetches take a
    /// DataSource to choose cache or network, and report a ResponseStatus along with the data.
    /// </summary>
    public interface IEventsClient
    {
        /// <summary>
        /// Fetch all of the events this player can see.
        /// </summary>
        /// <param name="source">The data source to fetch from.</param>
        /// <param name="callback">Callback.</param>
        void FetchAllEvents(DataSource source,
            System.Action<ResponseStatus, List<IEvent>> callback);

        /// <summary>
        /// Asynchronously fetch the specified event the currently authenticated
        /// player is allowed to see and possibly mutate.
        /// </summary>
        /// <param name="source">The data source to fetch from.</param>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="callback">Callback.</param>
        void FetchEvent(DataSource source, string eventId,
            System.Action<ResponseStatus, IEvent> callback);

        /// <summary>
        /// Increments the event identified by the id by the specified
        /// number of steps.
        /// </summary>
        /// <param name="eventId">Event identifier.</param>
        /// <param name="stepsToIncrement"> The number of steps to increment by.</param>
        void IncrementEvent(string eventId, uint stepsToIncrement);
    }
}

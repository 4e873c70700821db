/*
 * Dispatches incoming MIDI messages to five typed subscriber lists. Callers subscribe through the
 * overloaded AddChannelHandler and RemoveChannelHandler methods, where the handler's argument type
 * picks which list is changed. Route inspects a message's kind, wraps it in the matching
 * event-argument object and raises the event on the caller's thread through one of the Raise
 * methods. Subscription changes use lock-free compare-and-swap loops, so they can run while other
 * threads are routing.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

[ComVisible(true)]
public sealed class MidiEventRouter
{
  /// <summary>
  /// Each field holds a combined multicast delegate, or null when nothing is subscribed. Fields are
  /// replaced whole, never changed in place.
  /// </summary>
  private EventHandler<ShortMessageEventArgs> channelEvent;
  private EventHandler<ControlEventArgs> controlEvent;
  private EventHandler<ProgramEventArgs> programEvent;
  private EventHandler<SystemEventArgs> systemEvent;
  private EventHandler<RealtimeEventArgs> realtimeEvent;

  public void AddChannelHandler(EventHandler<ShortMessageEventArgs> handler)
  {
    bool retry;
    do
    {
      // Takes a snapshot of the current list. Combine builds a new delegate and leaves the
      // snapshot untouched, and a null handler gives back the same list.
      EventHandler<ShortMessageEventArgs> current = channelEvent;
      EventHandler<ShortMessageEventArgs> updated = (EventHandler<ShortMessageEventArgs>) Delegate.Combine(current, handler);
      // Installs the new list only if no other thread has replaced the field since the snapshot.
      // Otherwise the loop retries with the fresh value, so no concurrent add or remove is lost.
      EventHandler<ShortMessageEventArgs> previous = Interlocked.CompareExchange<EventHandler<ShortMessageEventArgs>>(ref channelEvent, updated, current);
      // Reference comparison is needed here, because delegate equality would treat two different
      // lists with the same targets as equal.
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  public void RemoveChannelHandler(EventHandler<ShortMessageEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<ShortMessageEventArgs> current = channelEvent;
      // Remove drops only the last matching occurrence. A handler that was never added leaves the
      // list as it is, and removing the only handler yields null.
      EventHandler<ShortMessageEventArgs> updated = (EventHandler<ShortMessageEventArgs>) Delegate.Remove(current, handler);
      EventHandler<ShortMessageEventArgs> previous = Interlocked.CompareExchange<EventHandler<ShortMessageEventArgs>>(ref channelEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  /// <summary>
  /// Same loop as above, but for the control list. Because all overloads share one name, the
  /// compiler picks the list from the handler's type.
  /// </summary>
  public void AddChannelHandler(EventHandler<ControlEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<ControlEventArgs> current = controlEvent;
      EventHandler<ControlEventArgs> updated = (EventHandler<ControlEventArgs>) Delegate.Combine(current, handler);
      EventHandler<ControlEventArgs> previous = Interlocked.CompareExchange<EventHandler<ControlEventArgs>>(ref controlEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  public void RemoveChannelHandler(EventHandler<ControlEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<ControlEventArgs> current = controlEvent;
      EventHandler<ControlEventArgs> updated = (EventHandler<ControlEventArgs>) Delegate.Remove(current, handler);
      EventHandler<ControlEventArgs> previous = Interlocked.CompareExchange<EventHandler<ControlEventArgs>>(ref controlEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  /// <summary>
  /// Program-list variant of the same compare-and-swap loop.
  /// </summary>
  public void AddChannelHandler(EventHandler<ProgramEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<ProgramEventArgs> current = programEvent;
      EventHandler<ProgramEventArgs> updated = (EventHandler<ProgramEventArgs>) Delegate.Combine(current, handler);
      EventHandler<ProgramEventArgs> previous = Interlocked.CompareExchange<EventHandler<ProgramEventArgs>>(ref programEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  public void RemoveChannelHandler(EventHandler<ProgramEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<ProgramEventArgs> current = programEvent;
      EventHandler<ProgramEventArgs> updated = (EventHandler<ProgramEventArgs>) Delegate.Remove(current, handler);
      EventHandler<ProgramEventArgs> previous = Interlocked.CompareExchange<EventHandler<ProgramEventArgs>>(ref programEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  /// <summary>
  /// System-list variant, fed only by SystemRealtime messages in Route.
  /// </summary>
  public void AddChannelHandler(EventHandler<SystemEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<SystemEventArgs> current = systemEvent;
      EventHandler<SystemEventArgs> updated = (EventHandler<SystemEventArgs>) Delegate.Combine(current, handler);
      EventHandler<SystemEventArgs> previous = Interlocked.CompareExchange<EventHandler<SystemEventArgs>>(ref systemEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  public void RemoveChannelHandler(EventHandler<SystemEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<SystemEventArgs> current = systemEvent;
      EventHandler<SystemEventArgs> updated = (EventHandler<SystemEventArgs>) Delegate.Remove(current, handler);
      EventHandler<SystemEventArgs> previous = Interlocked.CompareExchange<EventHandler<SystemEventArgs>>(ref systemEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  /// <summary>
  /// Realtime-list variant, which Route feeds with Meta messages.
  /// </summary>
  public void AddChannelHandler(EventHandler<RealtimeEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<RealtimeEventArgs> current = realtimeEvent;
      EventHandler<RealtimeEventArgs> updated = (EventHandler<RealtimeEventArgs>) Delegate.Combine(current, handler);
      EventHandler<RealtimeEventArgs> previous = Interlocked.CompareExchange<EventHandler<RealtimeEventArgs>>(ref realtimeEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  public void RemoveChannelHandler(EventHandler<RealtimeEventArgs> handler)
  {
    bool retry;
    do
    {
      EventHandler<RealtimeEventArgs> current = realtimeEvent;
      EventHandler<RealtimeEventArgs> updated = (EventHandler<RealtimeEventArgs>) Delegate.Remove(current, handler);
      EventHandler<RealtimeEventArgs> previous = Interlocked.CompareExchange<EventHandler<RealtimeEventArgs>>(ref realtimeEvent, updated, current);
      retry = (object) previous != (object) current;
    }
    while (retry);
  }

  /// <summary>
  /// The message must be non-null. MessageType decides the kind, and each cast assumes the object's
  /// class matches that kind. A mismatch throws InvalidCastException.
  /// </summary>
  public void Route(MessageBase message)
  {
    if (message == null)
      throw new ArgumentNullException(StringResolver.ResolveString(-1191105466));
    // Kinds map to events as follows: Channel to channel, SysEx to control, Meta to realtime,
    // SystemCommon to program and SystemRealtime to system. Any other kind is ignored.
    switch (message.MessageType)
    {
      case MessageData.Channel:
        RaiseChannel(new ShortMessageEventArgs((ShortMessage) message));
        break;
      case MessageData.SysEx:
        RaiseControl(new ControlEventArgs((SysExBytes) message));
        break;
      case MessageData.Meta:
        RaiseRealtime(new RealtimeEventArgs((MidiMessage) message));
        break;
      case MessageData.SystemCommon:
        RaiseProgram(new ProgramEventArgs((ProgramMessage) message));
        break;
      case MessageData.SystemRealtime:
        // Realtime statuses map to shared SystemEventArgs instances. A status that is not listed
        // raises nothing.
        switch (((SystemMessage) message).GetSystemStatus())
        {
          case SystemStatus.ActiveSense:
            RaiseSystem(SystemEventArgs.ActiveSense);
            break;
          case SystemStatus.Clock:
            RaiseSystem(SystemEventArgs.Clock);
            break;
          case SystemStatus.Continue:
            RaiseSystem(SystemEventArgs.Continue);
            break;
          case SystemStatus.Reset:
            RaiseSystem(SystemEventArgs.Reset);
            break;
          case SystemStatus.Start:
            RaiseSystem(SystemEventArgs.Start);
            break;
          case SystemStatus.Stop:
            RaiseSystem(SystemEventArgs.Stop);
            break;
          case SystemStatus.Tick:
            RaiseSystem(SystemEventArgs.Tick);
            break;
        }
        break;
    }
  }

  protected void RaiseChannel(ShortMessageEventArgs e)
  {
    // Copying the field first means that a remove on another thread between the null check and the
    // call cannot cause a NullReferenceException. A handler removed in that gap may still get this
    // one event.
    EventHandler<ShortMessageEventArgs> handler = channelEvent;
    if (handler == null)
      return;
    // Handlers run in order on the calling thread. If one throws, later ones are skipped and the
    // exception reaches the caller of Route.
    handler(this, e);
  }

  protected void RaiseControl(ControlEventArgs e)
  {
    EventHandler<ControlEventArgs> handler = controlEvent;
    if (handler == null)
      return;
    handler(this, e);
  }

  protected void RaiseProgram(ProgramEventArgs e)
  {
    EventHandler<ProgramEventArgs> handler = programEvent;
    if (handler == null)
      return;
    handler(this, e);
  }

  protected void RaiseSystem(SystemEventArgs e)
  {
    EventHandler<SystemEventArgs> handler = systemEvent;
    if (handler == null)
      return;
    handler(this, e);
  }

  protected void RaiseRealtime(RealtimeEventArgs e)
  {
    EventHandler<RealtimeEventArgs> handler = realtimeEvent;
    if (handler == null)
      return;
    handler(this, e);
  }
}

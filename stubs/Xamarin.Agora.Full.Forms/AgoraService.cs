// Stand-in for the outside package Xamarin.Agora.Full.Forms (Agora voice SDK and Agora RTM
// messaging): only what Voice uses. No audio is sent or heard and no Agora server is reached.
// The voice service raises JoinChannelSuccess when a channel is joined; a channel's join and leave
// and the microphone's mute and unmute (SetAudioMute) print a line. The RTM service carries
// messages between phones through the server stand-in's relay (stubs/VoiceServer/RtmRelay.cs) at
// the app's own backend address (App.ApiBackendUrl): StartSession signs in as the user and raises
// OnConnectionStateChanged (connected, login success); a peer message reaches the phones signed in
// as that user (onMessageReceivedFromPeer), a channel message every other phone that joined the
// channel (onMessageReceived); each send is answered with success (error code 0). A test may also
// deliver an incoming peer message itself with DeliverPeerMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Agora.Full.Forms
{
    public enum VideoAgoraProfile { LivecastChinaDevelopment }

    public enum RTMAgoraProfile { LivecastChinaDevelopment }

    public interface IAgoraService
    {
        event Action<uint> JoinChannelSuccess;
        event Action<uint> OnDisconnected;
        event Action<uint, int, int> OnNewStream;
        event Action<string> OnInfoUpdate;
        event Action<uint, int> OnUserJoinedChannel;
        event Action<uint, bool> onMuteAudio;
        event Action<uint, bool> onEnableVideo;
        event Action<uint, int, byte[]> onStreamMessageReceive;
        event Action<string, string> onConnectionNetWorkStateChanged;
        event Action<List<string>, int> onAudioVolumeIndication;
        event Action<List<string>, int> onMyAudioVolumeIndication;

        void StartSession(string token, string channel, uint uid, string appId, VideoAgoraProfile profile, bool enableVideo, bool enableAudio, int clientRole);
        void EndSession();
        void JoinChannel(string token, string channelName, uint uid);
        void LeaveChannel();
        void setClientRole(int role);
        void enableAudioVolumeIndication(int interval, int smooth, bool reportVad);
        void SetAudioMute(bool muted);
        void MuteAllRemoteAudioStreams(bool muted);
        void SetSpeakerEnabled(bool enabled);
        void ToggleCamera();
    }

    public class AgoraService : IAgoraService
    {
        public static IAgoraService Current { get; set; } = new AgoraService();

        public event Action<uint> JoinChannelSuccess;
        public event Action<uint> OnDisconnected;
        public event Action<uint, int, int> OnNewStream;
        public event Action<string> OnInfoUpdate;
        public event Action<uint, int> OnUserJoinedChannel;
        public event Action<uint, bool> onMuteAudio;
        public event Action<uint, bool> onEnableVideo;
        public event Action<uint, int, byte[]> onStreamMessageReceive;
        public event Action<string, string> onConnectionNetWorkStateChanged;
        public event Action<List<string>, int> onAudioVolumeIndication;
        public event Action<List<string>, int> onMyAudioVolumeIndication;

        /// <summary>The channel joined, null when in none.</summary>
        string channel;
        /// <summary>Whether the microphone is muted (SetAudioMute).</summary>
        bool muted;

        public void StartSession(string token, string channel, uint uid, string appId, VideoAgoraProfile profile, bool enableVideo, bool enableAudio, int clientRole)
        {
        }

        public void EndSession() => LeaveChannel();

        public void JoinChannel(string token, string channelName, uint uid)
        {
            channel = channelName;
            Console.WriteLine("[voice] joined channel " + channelName + " as " + uid);
            JoinChannelSuccess?.Invoke(uid);
        }

        public void LeaveChannel()
        {
            if (channel != null)
                Console.WriteLine("[voice] left channel " + channel);
            channel = null;
        }

        public void setClientRole(int role)
        {
        }

        public void enableAudioVolumeIndication(int interval, int smooth, bool reportVad)
        {
        }

        public void SetAudioMute(bool muted)
        {
            this.muted = muted;
            Console.WriteLine("[voice] " + (muted ? "muted" : "unmuted") + " the microphone in channel " + channel);
        }

        public void MuteAllRemoteAudioStreams(bool muted)
        {
        }

        public void SetSpeakerEnabled(bool enabled)
        {
        }

        public void ToggleCamera()
        {
        }
    }

    public interface IAgoraRTMService
    {
        event Action<uint> JoinChannelSuccess;
        event Action<int, int> OnConnectionStateChanged;
        event Action<uint, string, uint> onMessageReceived;
        event Action<uint, string, uint> onMessageReceivedFromPeer;
        event Action<uint, int> onSendMessageResult;
        event Action<uint, int> onSendChannelMessageResult;

        void StartSession(string token, uint uid, string appId, RTMAgoraProfile profile);
        void EndSession();
        void JoinChannel(string channelName);
        void LeaveChannel();
        uint sendMessage(string message);
        uint sendMessageToPeer(uint peerId, string message, int option = 0);
    }

    public class AgoraServiceRTM : IAgoraRTMService
    {
        /// <summary>Agora RTM's connection state "connected" and change reason "login success".</summary>
        const int Connected = 3, LoginSuccess = 2;

        public static IAgoraRTMService Current { get; set; } = new AgoraServiceRTM();

        public event Action<uint> JoinChannelSuccess;
        public event Action<int, int> OnConnectionStateChanged;
        public event Action<uint, string, uint> onMessageReceived;
        public event Action<uint, string, uint> onMessageReceivedFromPeer;
        public event Action<uint, int> onSendMessageResult;
        public event Action<uint, int> onSendChannelMessageResult;

        int lastMessageId;
        uint uid;
        /// <summary>The channel joined (kept across a new session), null when in none.</summary>
        string channel;
        ClientWebSocket relay;
        Task sending = Task.CompletedTask;

        /// <summary>Signs in to the server stand-in's relay as the user; without it, nothing is carried.</summary>
        public void StartSession(string token, uint uid, string appId, RTMAgoraProfile profile)
        {
            relay?.Abort();
            relay = null;
            this.uid = uid;
            var socket = new ClientWebSocket();
            try
            {
                socket.ConnectAsync(RelayAddress(uid), CancellationToken.None).Wait();
            }
            catch (Exception e)
            {
                Console.WriteLine("[rtm] no relay: " + e.GetBaseException().Message);
                return;
            }
            relay = socket;
            if (channel != null)
                Send("J " + channel);
            Task.Run(() => Receive(socket));
            OnConnectionStateChanged?.Invoke(Connected, LoginSuccess);
        }

        public void EndSession()
        {
            LeaveChannel();
            relay?.Abort();
            relay = null;
        }

        public void JoinChannel(string channelName)
        {
            channel = channelName;
            Send("J " + channelName);
            JoinChannelSuccess?.Invoke(uid);
        }

        public void LeaveChannel()
        {
            channel = null;
            Send("L");
        }

        public uint sendMessage(string message)
        {
            Send("C " + message);
            onSendChannelMessageResult?.Invoke((uint)Interlocked.Increment(ref lastMessageId), 0);
            return 0;
        }

        public uint sendMessageToPeer(uint peerId, string message, int option = 0)
        {
            Send("P " + peerId + " " + message);
            onSendMessageResult?.Invoke((uint)Interlocked.Increment(ref lastMessageId), 0);
            return 0;
        }

        /// <summary>A message from another user to this one arrives.</summary>
        public void DeliverPeerMessage(uint fromUid, string message) =>
            onMessageReceivedFromPeer?.Invoke(fromUid, message, ServerTime());

        static uint ServerTime() => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        // The relay is rtm/{user id} on the app's backend (App.ApiBackendUrl, read from the app where it keeps it).
        static Uri RelayAddress(uint uid)
        {
            var backend = (string)Type.GetType("Voice.App, Voice")?.GetField("ApiBackendUrl")?.GetValue(null);
            var address = new UriBuilder(new Uri(new Uri(backend), "rtm/" + uid));
            address.Scheme = address.Scheme == "https" ? "wss" : "ws";
            return address.Uri;
        }

        // Frames go out one after another, in the order they were sent.
        void Send(string frame)
        {
            var socket = relay;
            if (socket == null)
                return;
            var bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(frame));
            lock (this)
                sending = sending.ContinueWith(_ => socket.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
        }

        // "P from text" from a user to this one, "C from text" in the channel joined; until the session ends.
        async Task Receive(ClientWebSocket socket)
        {
            var buffer = new byte[64 * 1024];
            var frame = new MemoryStream();
            try
            {
                while (true)
                {
                    var part = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (part.MessageType == WebSocketMessageType.Close)
                        return;
                    frame.Write(buffer, 0, part.Count);
                    if (!part.EndOfMessage)
                        continue;
                    var parts = Encoding.UTF8.GetString(frame.ToArray()).Split(new[] { ' ' }, 3);
                    frame.SetLength(0);
                    try
                    {
                        if (parts[0] == "P")
                            DeliverPeerMessage(uint.Parse(parts[1]), parts[2]);
                        else
                            onMessageReceived?.Invoke(uint.Parse(parts[1]), parts[2], ServerTime());
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("[rtm] " + e);
                    }
                }
            }
            catch (Exception)
            {
                // The session ended or the server went away.
            }
        }
    }
}

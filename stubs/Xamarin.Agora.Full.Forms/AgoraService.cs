// Stand-in for the outside package Xamarin.Agora.Full.Forms (Agora voice SDK and Agora RTM
// messaging): only what Voice uses. No audio is sent or heard and no Agora server is reached.
// The voice service keeps what it was asked (channel, mute, speaker, role) and raises
// JoinChannelSuccess when a channel is joined. The RTM service keeps every message sent (Sent),
// answers each send with success (error code 0), raises JoinChannelSuccess on joining a channel
// and OnConnectionStateChanged (connected, login success) on StartSession; a test delivers an
// incoming message with DeliverChannelMessage or DeliverPeerMessage.
using System;
using System.Collections.Generic;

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

        public bool InSession { get; private set; }
        public uint Uid { get; private set; }
        /// <summary>The channel joined, null when in none.</summary>
        public string Channel { get; private set; }
        public int ClientRole { get; private set; }
        public bool AudioMuted { get; private set; }
        public bool RemoteAudioMuted { get; private set; }
        public bool SpeakerEnabled { get; private set; }

        public void StartSession(string token, string channel, uint uid, string appId, VideoAgoraProfile profile, bool enableVideo, bool enableAudio, int clientRole)
        {
            InSession = true;
            Uid = uid;
            ClientRole = clientRole;
        }

        public void EndSession()
        {
            LeaveChannel();
            InSession = false;
        }

        public void JoinChannel(string token, string channelName, uint uid)
        {
            Uid = uid;
            Channel = channelName;
            Console.WriteLine("[voice] joined channel " + channelName + " as " + uid);
            JoinChannelSuccess?.Invoke(uid);
        }

        public void LeaveChannel()
        {
            if (Channel != null)
                Console.WriteLine("[voice] left channel " + Channel);
            Channel = null;
        }

        public void setClientRole(int role) => ClientRole = role;

        public void enableAudioVolumeIndication(int interval, int smooth, bool reportVad)
        {
        }

        public void SetAudioMute(bool muted) => AudioMuted = muted;

        public void MuteAllRemoteAudioStreams(bool muted) => RemoteAudioMuted = muted;

        public void SetSpeakerEnabled(bool enabled) => SpeakerEnabled = enabled;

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

    /// <summary>A message the app sent: to a channel (Peer null) or to one user.</summary>
    public class RtmMessage
    {
        public uint MessageId { get; set; }
        public string Channel { get; set; }
        public uint? Peer { get; set; }
        public string Text { get; set; }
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

        uint lastMessageId;

        public bool LoggedIn { get; private set; }
        public uint Uid { get; private set; }
        /// <summary>The channel joined, null when in none.</summary>
        public string Channel { get; private set; }
        public List<RtmMessage> Sent { get; } = new List<RtmMessage>();

        public void StartSession(string token, uint uid, string appId, RTMAgoraProfile profile)
        {
            Uid = uid;
            LoggedIn = true;
            OnConnectionStateChanged?.Invoke(Connected, LoginSuccess);
        }

        public void EndSession()
        {
            LeaveChannel();
            LoggedIn = false;
        }

        public void JoinChannel(string channelName)
        {
            Channel = channelName;
            JoinChannelSuccess?.Invoke(Uid);
        }

        public void LeaveChannel() => Channel = null;

        public uint sendMessage(string message)
        {
            var sent = Record(Channel, null, message);
            onSendChannelMessageResult?.Invoke(sent.MessageId, 0);
            return 0;
        }

        public uint sendMessageToPeer(uint peerId, string message, int option = 0)
        {
            var sent = Record(null, peerId, message);
            onSendMessageResult?.Invoke(sent.MessageId, 0);
            return 0;
        }

        RtmMessage Record(string channel, uint? peer, string text)
        {
            var sent = new RtmMessage { Channel = channel, Peer = peer, Text = text };
            lock (Sent)
            {
                sent.MessageId = ++lastMessageId;
                Sent.Add(sent);
            }
            return sent;
        }

        /// <summary>A message from another user in the joined channel arrives.</summary>
        public void DeliverChannelMessage(uint fromUid, string message) =>
            onMessageReceived?.Invoke(fromUid, message, ServerTime());

        /// <summary>A message from another user to this one arrives.</summary>
        public void DeliverPeerMessage(uint fromUid, string message) =>
            onMessageReceivedFromPeer?.Invoke(fromUid, message, ServerTime());

        static uint ServerTime() => (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}

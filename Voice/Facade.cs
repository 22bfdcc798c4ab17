/*
 * Exposes text-to-speech recording to COM callers. Facade creates a Windows object per call. Its
 * Speak turns a message into a WAV file under \Smart\Temp on the current drive, using an installed
 * System.Speech voice, and then converts that file to MP3 with an external encoder. ListarVozes
 * returns the names of enabled voices joined by '|', which are the names Speak expects in tipoVoz.
 * Speak runs synthesis on a worker thread, shares the paths, the voice and any error with it
 * through instance fields, and waits for it to end. Google separately downloads an MP3 of the
 * message from the Google Translate speech endpoint into the same folder.
 */
using System;
using System.Net;
using System.IO;
using System.Web;
using System.Speech.Synthesis;
using System.Speech.AudioFormat;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Linq;

namespace Voice
{

    #region Interfaces
    [Guid("65933FCD-60E1-4d34-86E6-52E02FD7E95A")]
    public interface iFacade
    {
        void Gravar(string fileName, string mensagem, string tipoVoz);
        string ListarVozes();
    }
    #endregion

    #region Organização entry-point
    /// <summary>
    /// Registered under ProgId Voice.Facade with no generated class interface, so COM clients see
    /// only the members of iFacade.
    /// </summary>
    [Guid("C47DF004-36EA-4afa-816D-05BED6A31893")]
    [ComVisible(true)]
    [ProgId("Voice.Facade")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(iFacade))]

    public class Facade : iFacade
    {
        public void Gravar(string fileName, string mensagem, string tipoVoz)
        {
            // Each call gets its own Windows instance, so the path, voice and error fields set by
            // Speak belong to this recording only.
            Windows objWindows = new Windows();
            objWindows.Speak(fileName, mensagem, tipoVoz);
        }

        public string ListarVozes()
        {
            // Appending a string to null yields just that string, so the result is an empty string
            // rather than null when no voice is enabled.
            string listaVozes = null;
            Windows objWindows = new Windows();
            listaVozes += objWindows.ListarVozes();

            return listaVozes;
        }
    }
    #endregion

    #region Classes de acesso
    public class Google
    {
        private string AUDIO_MP3 = string.Empty;        


        /// <summary>
        /// Resolves fileName plus extension inside \Smart\Temp on the current drive and rejects
        /// names that resolve outside it; for example '..\x' becomes \Smart\x.mp3, which fails the
        /// prefix check and throws ArgumentException.
        /// </summary>
        private static string CaminhoTemp(string fileName, string extensao)
        {
            string pasta = Path.GetFullPath(@"\Smart\Temp\");
            string caminho = Path.GetFullPath(Path.Combine(pasta, fileName + extensao));
            if (!caminho.StartsWith(pasta, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Nome de arquivo inválido.", "fileName");
            return caminho;
        }

        public void Gravar(string fileName, string mensagem)
        {            
            HttpWebResponse response;

            try
            {                
                // The message is URL-encoded into the query, the language is fixed to Brazilian
                // Portuguese, and Referer and UserAgent are set as a browser would send them.
                var request = (HttpWebRequest)WebRequest.Create("https://translate.google.com/translate_tts?ie=UTF-8&total=1&idx=0&tl=pt-br&q=" + HttpUtility.UrlPathEncode(mensagem) + "&client=t");
                request.Referer = "https://translate.google.com/";
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/535.2 (KHTML, like Gecko) Chrome/15.0.874.121 Safari/535.2";
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // Network failures are rethrown with the status appended and a hint to allow
                // access to the site, keeping the original as the inner exception.
                throw new WebException(ex.Message + ex.Status + ". Houve um problema de acesso. Favor liberar o acesso a página https://translate.google.com/", ex);
            }

            try
            {
                // Only an OK response with a positive length is saved; any other response leaves
                // no file and raises no error.
                if (response.StatusCode == HttpStatusCode.OK && response.ContentLength > 0)
                {
                    var sStream = response.GetResponseStream();
                    AUDIO_MP3 = CaminhoTemp(fileName, ".mp3");

                    // Deleting first means OpenOrCreate starts from an empty file instead of
                    // overwriting only the start of an older, longer one.
                    if (File.Exists(AUDIO_MP3))
                        File.Delete(AUDIO_MP3);

                    var fileStream = new FileStream(AUDIO_MP3, FileMode.OpenOrCreate);

                    // Copies the response in 8 KB chunks until Read returns 0 at the end of the
                    // stream.
                    var bArr = new byte[8192];
                    int length;
                    while ((length = sStream.Read(bArr, 0, bArr.Length)) > 0)
                    {
                        fileStream.Write(bArr, 0, length);
                    }

                    fileStream.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so the HTTP response is released either way.
                response.Close();
            }
        }        
    }


    public class Windows
    {        
        /// <summary>
        /// Speak sets these before starting the worker thread, which reads them; ErroFala carries
        /// the worker's exception back to Speak.
        /// </summary>
        private string AUDIO_WAV = string.Empty;
        private string AUDIO_MP3 = string.Empty;
        private string TipoVoz = string.Empty;
        private Exception ErroFala;

        private static string CaminhoTemp(string fileName, string extensao)
        {
            string pasta = Path.GetFullPath(@"\Smart\Temp\");
            string caminho = Path.GetFullPath(Path.Combine(pasta, fileName + extensao));
            if (!caminho.StartsWith(pasta, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Nome de arquivo inválido.", "fileName");
            return caminho;
        }

        /// <summary>
        /// Starts the encoder at \Smart\lame.exe on the current drive with no window, at 128 kbps,
        /// resampled to 44.1 kHz, joint stereo mode, and blocks until it exits.
        /// </summary>
        private void WavToMP3(string sFileName_wav, string sFileName_mp3)
        {
            try
            {
                var proc = new ProcessStartInfo();
                proc.UseShellExecute = false;
                proc.CreateNoWindow = true;
                proc.WindowStyle = ProcessWindowStyle.Hidden;
                proc.FileName = "\""+ @"\Smart\lame.exe" +"\"";
                proc.Arguments = "-b 128 --resample 44.1 -m j \"" + sFileName_wav + "\" \"" + sFileName_mp3 + "\"";
                using (var p = Process.Start(proc))
                {
                    p.WaitForExit();
                    p.Close();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public void Speak(string fileName, string word, string tipoVoz)
        {
            Debug.Print("Speak - 1");

            // Both paths share the base name, so the MP3 sits beside its WAV source; a name that
            // escapes the temp folder throws here, before any thread starts.
            AUDIO_WAV = CaminhoTemp(fileName, ".wav");
            AUDIO_MP3 = CaminhoTemp(fileName, ".mp3");

            Debug.Print("Speak - 2");

            TipoVoz = tipoVoz;

            Debug.Print("Speak - 3");

            // Removing files from an earlier recording with the same name means any files found
            // afterward come from this run.
            if (File.Exists(AUDIO_WAV))
                File.Delete(AUDIO_WAV);

            Debug.Print("Speak - 4");

            if (File.Exists(AUDIO_MP3))
                File.Delete(AUDIO_MP3);

            Debug.Print("Speak - 5");

            // Cleared so that an error from a previous Speak on this instance is not rethrown.
            ErroFala = null;
            Thread soundThread = new Thread(new ParameterizedThreadStart(DoSpeech));
            soundThread.Start(word);

            Debug.Print("Speak - 6");

            // Speak blocks here until the worker thread ends, so the WAV and MP3 exist before the
            // COM caller returns. An exception inside DoSpeech is rethrown here after the thread ends.
            while (soundThread.IsAlive)
                Thread.Sleep(1000);

            if (ErroFala != null)
                throw ErroFala;
        }

        private void DoSpeech(object Text)
        {
            Debug.Print("DoSpeech - 1");

            // A null or non-string argument ends the worker quietly, so Speak returns with no
            // error and no files.
            if (Text == null) return;

            string speech = Text as string;
            if (speech == null) return;

            try
            {
                using (SpeechSynthesizer synth = new SpeechSynthesizer())
                {
                    #region Audio setup
                    // Configure the audio output.   
                    SpeechAudioFormatInfo formatInfo = new SpeechAudioFormatInfo(44100, AudioBitsPerSample.Sixteen, AudioChannel.Mono);
                    Debug.Print("DoSpeech - 2");
                    var voices = synth.GetInstalledVoices().ToList();
                    // SelectVoice takes a voice name such as one returned by ListarVozes; an
                    // unknown name throws and is passed back to Speak through ErroFala.
                    synth.SelectVoice(TipoVoz);
                    // Output goes to the WAV file at 44.1 kHz, 16-bit, mono.
                    synth.SetOutputToWaveFile(AUDIO_WAV, formatInfo);
                    Debug.Print("DoSpeech - 3");
                    #endregion

                    synth.Speak(speech);

                    // close file stream
                    synth.Dispose();
                }

                Debug.Print("DoSpeech - 4");

                // Conversion runs only after the synthesizer is disposed, which closes the WAV
                // file that the encoder reads.
                WavToMP3(AUDIO_WAV, AUDIO_MP3);
                Debug.Print("DoSpeech - 5");
            }
            catch (Exception Ex)
            {
                // Stored rather than thrown, because an unhandled exception on a worker thread
                // does not propagate to the thread that started it; Speak rethrows it.
                ErroFala = Ex;
            }

        }

        public string ListarVozes()
        {
            SpeechSynthesizer synth = new SpeechSynthesizer();
            string listaVozes = string.Empty;

            Debug.Print("Listar vozes - 1");

            var lstVozes = synth.GetInstalledVoices().ToList();

            foreach (var item in lstVozes)
            {
                if (item.Enabled)
                {
                    // Each enabled voice is followed by '|', and the trailing separator is cut
                    // below, so voices A and B give "A|B".
                    listaVozes += item.VoiceInfo.Name + "|";
                    Debug.Print("Listar vozes - " + listaVozes);
                }
            }

            if (listaVozes.Length > 0)
                listaVozes = listaVozes.Substring(0, listaVozes.Length - 1);

            return listaVozes;
        }        

    }
    #endregion
}

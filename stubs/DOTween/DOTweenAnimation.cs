// Stand-in for DOTween Pro (DG.Tweening): an animation component whose tween only records play and pause.
namespace DG.Tweening
{
    public class Tween
    {
        public bool isPlaying;

        public void Pause()
        {
            isPlaying = false;
        }
    }

    public class DOTweenAnimation : UnityEngine.MonoBehaviour
    {
        public Tween tween = new Tween();

        public void DORestart()
        {
            tween.isPlaying = true;
        }
    }
}

/*
 * Turns a painting to its moved angle, either at once in Start from a saved condition or animated
 * by SwingPainting.
 */
using DG.Tweening;
using UnityEngine;

public class PaintingSavable : MonoBehaviour
{
   public float yRotation = 125;

   public StateCheck isMovedCheck;
   private Sequence _swingSequence;
   public Transform rotateLock;
   private void Start()
   {
      if (BoolService.CheckCondition(isMovedCheck.name))
      {
         transform.localEulerAngles = new Vector3(0, yRotation, 0);
      }
      else
      {
         transform.localEulerAngles = new Vector3(0, 0, 0);
      }
   }

   private void OnDisable()
   {
      // Completing the swing rather than dropping it leaves the painting at its final angle when
      // disabled.
      _swingSequence?.Kill(true);
   }

   public void SwingPainting()
   {
      bool hasLock = rotateLock != null;
      _swingSequence?.Kill();
      _swingSequence = DOTween.Sequence();

      // With a lock, the lock spins a full turn over 0.6 seconds and the painting swings once it
      // ends; without one it swings at once.
      _swingSequence.Insert(hasLock ? .6f : 0,
         transform.DOLocalRotate(new Vector3(0, yRotation, 0), 1f).SetEase(Ease.InSine));

      if (!hasLock)
      {
         AudioService.Instance.PlaySound("audio_painting_move");
      }
      
      if (hasLock)
      {
         _swingSequence.Insert(0,
            rotateLock.DOLocalRotate(new Vector3(0, 0, -360), 0.6f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine));
         AudioService.Instance.PlaySound("audio_safe_open");
      }
   }
}

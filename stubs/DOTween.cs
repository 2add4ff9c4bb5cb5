// Stand-in for DOTween: the files name its namespace but call nothing of it.
namespace DG.Tweening {}

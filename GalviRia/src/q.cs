namespace GalviRia
{
    /// <summary>
    /// 传给页面的一对值，序列化为 {"t1":..,"t2":..}
    /// </summary>
    public class q<T1, T2>
    {
        public T1 t1 { get; set; }

        public T2 t2 { get; set; }

        public q(T1 t1, T2 t2)
        {
            this.t1 = t1;
            this.t2 = t2;
        }
    }
}

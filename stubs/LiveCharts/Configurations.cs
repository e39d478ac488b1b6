// Stand-in for LiveCharts.Configurations (LiveCharts 0.9): the mapper that tells the chart how to take x
// and y from a value of a user type.
using System;

namespace LiveCharts.Configurations
{
    public class CartesianMapper<T>
    {
        public Func<T, double> X_mapper { get; private set; }
        public Func<T, double> Y_mapper { get; private set; }

        public CartesianMapper<T> X(Func<T, double> predicate) { X_mapper = predicate; return this; }
        public CartesianMapper<T> Y(Func<T, double> predicate) { Y_mapper = predicate; return this; }
    }

    public static class Mappers
    {
        public static CartesianMapper<T> Xy<T>() { return new CartesianMapper<T>(); }
    }
}
